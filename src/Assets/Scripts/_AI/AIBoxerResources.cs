/// <summary>
/// Pairs an opponent with the model name to load. For the Shadow opponent, the passed name is
/// replaced by the player's own model, chosen by the character's gender.
/// </summary>
public struct AIBoxerResources
{
    const string sPlayerMale = "Brisco";
    const string sPlayerFemale = "Charlotte";

    public eOpponent eOpponent;
    private string sModelName;

    public AIBoxerResources(eOpponent eOpponent, string sModelName)
    {
        this.eOpponent = eOpponent;
        this.sModelName = sModelName;

        if (eOpponent == eOpponent.Shadow)
        {
            if (CharacterModel.Instance.GetGender() == CharacterModel.eGender.Female)
            {
                this.sModelName = sPlayerFemale;
            }
            else
            {
                this.sModelName = sPlayerMale;
            }
        }
    }

    public string GetModelName
    {
        get
        {
            // This choice is repeated on every read, so a gender change made after construction
            // still shows up.
            if(eOpponent == eOpponent.Shadow)
            {
				if (CharacterModel.Instance.GetGender() == CharacterModel.eGender.Female)
				{
					sModelName = sPlayerFemale;
				}
				else
				{
					sModelName = sPlayerMale;
				}
			}

            return sModelName;

        }
    }
}
