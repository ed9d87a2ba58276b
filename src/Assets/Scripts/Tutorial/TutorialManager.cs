/*
 * Holds one tutorial manager per Game. Instance builds a new one whenever Game.Instance has
 * changed. The constructor clears GojiInput's disabled buttons and picks TutorialDodge only for
 * boxing against Shadow at Local rank, and TutorialDummy otherwise. Pause and UnPause forward to
 * the current state.
 */
using UnityEngine;

public class TutorialManager : IGovernObjects
{
	private static TutorialManager theInstance;
	private Game theGame;

	public TutorialBase CurrentState { get; set; }

	public static TutorialManager Instance
	{
		get
		{
			if (theInstance == null || theInstance.theGame != Game.Instance)
			{
				theInstance = new TutorialManager();
			}
			return theInstance;
		}
	}

	private TutorialManager()
	{
		theGame = Game.Instance;
		GojiInput.Instance.DisabledButtons = GojiInput.InputMask.none;
		if (theGame.GetCurrentScene == Game.eScene.Boxing && Stats.Instance.GetOpponent() == eOpponent.Shadow && Stats.Instance.GetRank() == eRank.Local)
		{
			CurrentState = new TutorialDodge(this);
		}
		else
		{
			CurrentState = new TutorialDummy(this);
		}
	}

	public void Pause()
	{
		CurrentState.Pause();
	}

	public void UnPause()
	{
		CurrentState.UnPause();
	}
}
