/*
 * Drives the main-menu intro. On first entry, it plays the panel and punch animations and hides
 * both button sets. StartFlash, PlayAnimSound and ShowButtons are not called from this class.
 * ShowButtons reveals the buttons, sets the static ShowLoginButtons flag and has the GUI form find
 * its buttons.
 */
using UnityEngine;

public class MainMenuAnim : MonoBehaviour 
{
	public Animation thePanel;
	public Animation thePunch;
	public Animation theFlash;
	public Animation theMainButtons;
	public Transform theDust;

	public Transform theButtonSet1;
	public Transform theButtonSet2;


	public static bool ShowLoginButtons;

	// Use this for initialization
	void Start()
	{
		theDust.gameObject.SetActiveRecursively(false);

        //we only want to play if the animation hasnt played before in the level

		if (Game.Instance.GetMainMenuLevelManager != null && !Game.Instance.GetMainMenuLevelManager.GetMenuPunched)
		{
			thePanel.Play();
			thePunch.Play();

			theButtonSet1.gameObject.SetActiveRecursively(false);
			theButtonSet2.gameObject.SetActiveRecursively(false);

			// Static, so other code can read whether the login buttons are showing; ShowButtons
			// sets it back to true.
			ShowLoginButtons = false;
		}
	}

	void StartFlash()
	{
		theFlash.Play();
		theMainButtons.Play();

		theDust.gameObject.SetActiveRecursively(true);
	}
	
	void PlayAnimSound()
	{
		Sound.PlaySound( Sound.eSoundID.eIntroPunch , 1 );
	}
	
	void ShowButtons()
	{
		theButtonSet1.gameObject.SetActiveRecursively(true);
		theButtonSet2.gameObject.SetActiveRecursively(true);
		ShowLoginButtons = true;

		Game.Instance.GetGuiManager.GuiForm.FindGojiButtons();
	}
}
