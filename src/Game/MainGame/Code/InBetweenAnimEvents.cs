/*
 * Plays the title or next-round animation; BackToCutScene starts the next battle round, then
 * restores the HUD.
 */
using UnityEngine;

public class InBetweenAnimEvents : MonoBehaviour {
	
	public Animation theTitle;
	public Animation theNextRound;
	
    public void MoveTitle()
	{
		theTitle.Play();	
	}
	
	public void NextRoundAnimation()
	{
		theNextRound.Play();
	}
	
	public void BackToCutScene()
	{
		Game.Instance.GetBattleLevelManager.GameNextRound();
		GuiListener.Instance.BackToHUD();
	}
}
