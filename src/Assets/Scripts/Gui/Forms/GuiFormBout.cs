/*
 * Shows the pre-fight versus screen. It loads the opponent's picture from Championship and the
 * player's from CharacterModel, and writes both names wrapped by Wordwrap. It takes no input,
 * because every handler is empty, and Setup does all the work from the constructor.
 */
using UnityEngine;

public class GuiFormBout : GuiFormController
{
	private const string sFormName = "Form_Bout";

	//AI
	private const string sAITitle = "AITitle";
	
	//Player
	private const string sPlayerTitle = "PlayerTitle";
	
	//Images
	private const string sPlayerVS = "PlayerVS";
	private const string sAIVS = "EnemyVS";
	
	
	private const string sResourcePath = "Textures/Versuses";
	
	//Models
	private TextMesh 		theAITitle;
	private TextMesh 		thePlayerTitle;
	
	//Image
	private MeshRenderer 	thePlayer;
	private MeshRenderer 	theEnemy;
	
	
	public GuiFormBout(GuiManager theManager, GuiFormController theForm)
	{
		theGuiManager 	= theManager;

		theFormContainer = theForm.AccessFormContainer;
		theCurrentForm 	= theForm.AccessCurrentForm;

		Setup();
	}
	
	public override void Setup()
	{
		ShowFormLoad(sFormName, true);
		
		SetupEvents();

		theAITitle		= GetGuiItem(sAITitle).GetComponent<TextMesh>();
		thePlayerTitle	= GetGuiItem(sPlayerTitle).GetComponent<TextMesh>();
		
		thePlayer		= GetGuiItem(sPlayerVS).GetComponent<MeshRenderer>();
		theEnemy		= GetGuiItem(sAIVS).GetComponent<MeshRenderer>();
		
		// The opponent's picture is chosen from Stats' current opponent.
		theEnemy.material.mainTexture = Championship.Instance.LoadCharacterVersusPicture(Stats.Instance.GetOpponent());


		//Shadow color
		if(Stats.Instance.GetOpponent() == eOpponent.Shadow)
		{
			// The Shadow opponent is tinted with Shadow.ColorShadow and mirrored by negating the x
			// scale. For example, a scale of (1,1,1) becomes (-1,1,1).
			theEnemy.material.color = Shadow.ColorShadow;

			Vector3 vScale = theEnemy.transform.localScale;
			vScale.x = -vScale.x;
			theEnemy.transform.localScale = vScale;

		}


		thePlayer.material.mainTexture = CharacterModel.Instance.GetVersusImage();
		
		//Set Titles
		theAITitle.text		= Wordwrap.Wrap(Stats.Instance.GetOpponentName(), 10);
		thePlayerTitle.text	= Wordwrap.Wrap(CharacterModel.Instance.GetNameOfPlayer(), 10);
		

	}

	protected override void SetupEvents()
	{
		base.SetupEvents();
	}

	public override void Update()
	{

	}
	
	public override void ClearEvents()
	{
	}

	public override void ClickUp(GameObject theObject, int nIndex)
	{
		
	}

	public override void ClickDown(GameObject theObject, int nIndex)
	{
		
	}
	
	public override void ClickExit(GameObject theObject, int nIndex)
	{
		
	}
}
