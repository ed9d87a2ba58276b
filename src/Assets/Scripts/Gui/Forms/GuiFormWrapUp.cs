/*
 * Shows the end-of-session screen after a boxing match or a mini-game, filling in names, portraits
 * and a result line, then sends the player onward. The constructor takes the container and current
 * form from the previous controller and runs Setup, which loads the prefab, binds events, looks up
 * the named items, writes the texts and pauses the game. DisplayStats chooses the content by
 * current scene and saves that scene's data. For a match it also records the rank before saving,
 * so Quit can later tell whether the rank changed. Restart and Quit are reached by clicking the
 * named buttons and also by the right controller's bottom and top buttons.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiFormWrapUp : GuiFormController
{
	private const string sFormName = "Form_WrapUp";
	
	private const string sBtnQuit = "Btn_Quit";
	private const string sBtnRestart = "Btn_Restart";
	private const string sStatsPlayer = "StatsPlayer";
	private const string sStatesEnemy = "StatsEnemy";
	private const string sWUPlayerName = "WUPlayerName";
	private const string sWUEnemyName = "WUEnemyName";
	private const string sEnemyPicture = "EnemyPicture";
	private const string sPlayerPicture = "PlayerPicture";
	private const string sPlayerWon = "WUPlayerWon";
	private const string sEnemyWon = "WUEnemyWon";
	
	private const string sWinnerImage = "WinnerImage";
	private const string sLoserImage = "LoserImage";
	
	/// <summary>
	/// Bound in Setup to the StatsPlayer and StatsEnemy items; DisplayStats writes the player's
	/// line into the first and the opponent's into the second.
	/// </summary>
	private TextMesh theTxtWinner;
	private TextMesh theTxtLoser;
	
	private TextMesh theTxtNamePlayer;
	private TextMesh theTxtNameEnemy;
	
	private MeshRenderer theMeshRendEnemy;
	private MeshRenderer theMeshRendPlayer;
	
	private Transform theWinnerImage;
	private Transform theLoserImage;
	
	private bool bDidPlayerWinMatch;
	/// <summary>
	/// Rank as it stood before SaveEndOfMatchData ran; Quit compares it with the current rank to
	/// decide whether to show the championship win form.
	/// </summary>
	private eRank theRankFromThePast;
	private eOpponent theOpponentFromThePast = eOpponent.BomberBill;
	
	/// <summary>
	/// ShowFormLoad in Setup builds on the container and current form copied here from the previous
	/// controller, so they must be set before Setup is called.
	/// </summary>
	public GuiFormWrapUp( GuiManager theManager, GuiFormController theForm ) 
	{
		theGuiManager = theManager;
		theFormContainer = theForm.AccessFormContainer;
		theCurrentForm = theForm.AccessCurrentForm;
		Setup();
	}
	
	public override void Setup()
	{
		// Passing true clears every child of the container and the events of all open forms before
		// the wrap-up prefab is instantiated.
		ShowFormLoad( sFormName, true ); // So it destroys the Level GUI form.
		// Must run before the GetGuiItem calls below, because it fills the name-to-item table they
		// read from; called later, every lookup would log a warning and return null.
		SetupEvents();
		
		theTxtWinner = GetGuiItem(sStatsPlayer).GetComponent<TextMesh>();
		theTxtLoser  = GetGuiItem(sStatesEnemy).GetComponent<TextMesh>();
		theTxtNamePlayer = GetGuiItem(sWUPlayerName).GetComponent<TextMesh>();
		theTxtNameEnemy = GetGuiItem(sWUEnemyName).GetComponent<TextMesh>();
		theMeshRendEnemy = GetGuiItem(sEnemyPicture).GetComponent<MeshRenderer>();
		theMeshRendPlayer = GetGuiItem(sPlayerPicture).GetComponent<MeshRenderer>();
		theWinnerImage = GetGuiItem(sWinnerImage);
		theLoserImage = GetGuiItem(sLoserImage);
		
		theFormContainer.parent.GetComponent<Camera>().enabled = true;
		
		theTxtNamePlayer.text = CharacterModel.Instance.GetNameOfPlayer();
		
		// In mini-games-only mode there is no opponent, so the enemy portrait and name are left as
		// the prefab has them.
		if (false == Settings.Instance.GetJustMiniGames)
		{
			theMeshRendEnemy.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			theMeshRendEnemy.material.SetTexture("_MainTex", Championship.Instance.LoadCharacterProfile2DRenderImage(Stats.Instance.GetOpponent()));
			theMeshRendEnemy.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			// The tint is reset to opaque white so the texture shows unaltered, except for the
			// Shadow opponent, which is tinted with Shadow.ColorShadow.
			if (Stats.Instance.GetOpponent() == eOpponent.Shadow)
			{
				theMeshRendEnemy.material.color = Shadow.ColorShadow;
			}
			theTxtNameEnemy.text = Stats.Instance.GetOpponentName();
		}
		
		theMeshRendPlayer.material.SetTexture("_MainTex", CharacterModel.Instance.Get2DRenderImage());

		DisplayStats();
		
		LevelManager.Event_PauseGame();
	}
	
	/// <summary>
	/// The base call runs ClearEvents, which removes this form's controller handlers before they
	/// are added again, so each handler is registered once.
	/// </summary>
	protected override void SetupEvents()
	{
		base.SetupEvents();

		// The bottom button restarts and the top button quits, and each also plays the click
		// sound. Both handlers still check the matching on-screen button, so a hidden or destroyed
		// button also disables its controller shortcut.
		GuiListener.Instance.evnt_RightControllerButtonBottom += Restart;
		GuiListener.Instance.evnt_RightControllerButtonBottom += Gui.PlayClickSound;
		GuiListener.Instance.evnt_RightControllerButtonTop 	  += Quit;
		GuiListener.Instance.evnt_RightControllerButtonTop 	  += Gui.PlayClickSound;
	}

	
	public override void Update()
	{
	}

	public override void ClearEvents ()
	{
		GuiListener.Instance.evnt_RightControllerButtonBottom -= Restart;
		GuiListener.Instance.evnt_RightControllerButtonBottom -= Gui.PlayClickSound; 
		GuiListener.Instance.evnt_RightControllerButtonTop 	  -= Quit;
		GuiListener.Instance.evnt_RightControllerButtonTop 	  -= Gui.PlayClickSound;
	}

	/// <summary>
	/// Routes by the clicked object's name, so the prefab's button names must match sBtnRestart and
	/// sBtnQuit exactly; any other name is ignored.
	/// </summary>
	public override void ClickUp(GameObject theObject, int nIndex)
	{
		switch( theObject.name )
		{
			case sBtnRestart:
				Restart();
				break;
			
			case sBtnQuit:
				Quit();
				break;
		}
	}

	public override void ClickDown(GameObject theObject, int nIndex)
	{
		
	}

	public override void ClickExit(GameObject theObject, int nIndex)
	{


	}
	
	/// <summary>
	/// Builds the texts for the current scene, saves that scene's results and then writes the
	/// texts. A scene not listed keeps the opponent dialog as the enemy text and an empty player
	/// text.
	/// </summary>
	private void DisplayStats()
    {
        string playerstats = string.Empty;
        string enemystats = string.Empty;

        // Default opponent text, wrapped by Wordwrap.Wrap with a width of 16; the mini-game scenes
        // keep it and boxing replaces it.
        enemystats = Wordwrap.Wrap(AIDialogs.Instance.GetOpponentDialog(Stats.Instance.GetOpponent(), Game.Instance.GetCurrentScene), 16);
        switch (Game.Instance.GetCurrentScene)
        {
			case Game.eScene.Jogging:

				// HIDE STUFFS.
				theWinnerImage.gameObject.SetActiveRecursively(false);
				theLoserImage.gameObject.SetActiveRecursively(false);
				GameObject.Destroy(GetGuiItem(sBtnRestart).gameObject);

                // The counter is scaled by 0.001 and shown with two decimals, e.g. 2500 becomes
                // "Distance:\n2.50 mi".
                playerstats = "Distance:\n" + string.Format("{0:0.00}", Stats.Instance.fCurrentMiniDistCount * .001f) + " mi";
                Stats.Instance.SaveJogData();
            
				break;
			
			case Game.eScene.Jumping:
				
				// HIDE STUFFS.
				theWinnerImage.gameObject.SetActiveRecursively(false);
				theLoserImage.gameObject.SetActiveRecursively(false);
				GameObject.Destroy(GetGuiItem(sBtnRestart).gameObject);

                playerstats = "Jumps:\n" + Stats.Instance.nCurrentMiniJumpCount;
                Stats.Instance.SaveJumpRopeData();
				
				break;
			
			case Game.eScene.Punching:
				
				// HIDE STUFFS.
				theWinnerImage.gameObject.SetActiveRecursively(false);
				theLoserImage.gameObject.SetActiveRecursively(false);
				GameObject.Destroy(GetGuiItem(sBtnRestart).gameObject);

                playerstats = "Punches:\n" + Stats.Instance.nCurrentMiniPunchCount;
                Stats.Instance.SavePunchingBagData();
				
				break;
			
			
            case Game.eScene.Boxing:
				
                int nPunchesHit = Stats.Instance.GetEndofMatchDataForPlayer().nPunchHit;
                int nPunchesMissed = Stats.Instance.GetEndofMatchDataForPlayer().nPunchesMissed;
                int nKnockDowns = Stats.Instance.GetEndofMatchDataForPlayer().nKnockDown;

				playerstats = MakeStatsString( nPunchesHit, nPunchesMissed, nKnockDowns ); 
				

                int AnPunchesHit = Stats.Instance.GetEndofMatchDataForAI().nPunchHit;
                int AnPunchesMissed = Stats.Instance.GetEndofMatchDataForAI().nPunchesMissed;
                int AnKnockDowns = Stats.Instance.GetEndofMatchDataForAI().nKnockDown;
				
                enemystats = MakeStatsString( AnPunchesHit, AnPunchesMissed, AnKnockDowns );
				
				
				theTxtNamePlayer.lineSpacing = 0.8f;
				theTxtNameEnemy.lineSpacing = 0.8f;
				
				theTxtWinner.transform.localScale = new Vector3( 0.1f, 0.1f, 0.1f );
				theTxtLoser.transform.localScale = new Vector3( 0.1f, 0.1f, 0.1f );

                bool bPlayerHasWon = Stats.Instance.DidPlayWinTheMatch( false );
				// The winner image is mirrored on x when the player won; the loser image gets the
				// opposite factor, so exactly one of the two is flipped. A win negates the winner
				// image's x scale and leaves the loser's; a loss does the reverse. The factors
				// multiply the current scale, so running this twice would undo the flip.
				Vector3 ScaleVector = ( bPlayerHasWon ) ? new Vector3( -1.0f, 1.0f, 1.0f ) : new Vector3( 1.0f, 1.0f, 1.0f );
				
				theWinnerImage.localScale = Vector3.Scale( ScaleVector, theWinnerImage.localScale );
				ScaleVector = Vector3.Scale( ScaleVector, new Vector3( -1.0f, 1.0f, 1.0f ) );
				theLoserImage.localScale = Vector3.Scale( ScaleVector, theLoserImage.localScale );
				
				string theHowDidTheyWin = HowDidTheyWin( bPlayerHasWon );
				// A TKO result rings the bell at once and also registers
				// BattleLevelManager.PlayBellSound with CoroutineMaster.
				if ( theHowDidTheyWin.Contains( "TKO" ) )
				{
					Sound.PlayOneShot( Sound.eSoundID.eBell );
					CoroutineMaster.RegisterCoroutine(new CoroutineMaster.OneParam(BattleLevelManager.PlayBellSound), 0, 0.25f);
				}
				
                // These replace the stat summaries built above, so the match screen reads, for
                // example, "Won by KO" beside "Lost".
                playerstats = "Won " + theHowDidTheyWin;
                enemystats = "Lost";
				
				bDidPlayerWinMatch = bPlayerHasWon;
				// Read before SaveEndOfMatchData, so it holds the rank from before this match was
				// recorded.
				theRankFromThePast = Stats.Instance.GetRank();
				theOpponentFromThePast = Stats.Instance.GetOpponent();
				
				Stats.Instance.SaveEndOfMatchData();
				
				// Hide
				if ( false == Settings.Instance.GetChampionshipModeStatus )
				{
					GetGuiItem( sBtnQuit ).gameObject.SetActiveRecursively(false);
				}

				break;
        }
		// Runs for every scene, after that scene's data has been saved.
		FisticuffsBGUser.SendHistory();
        theTxtWinner.text = playerstats;
		// The opponent text stays unset in mini-games-only mode, matching the opponent portrait
		// and name that Setup leaves untouched.
		if( false == Settings.Instance.GetJustMiniGames )
		{
       		theTxtLoser.text = enemystats;
		}
	}

    /// <summary>
    /// Looks at the loser's end-of-round data: more than two knockdowns gives "by TKO", otherwise
    /// the knocked-out flag gives "by KO", otherwise "by decision". E.g. if the player won and the
    /// AI was knocked down 3 times, the result is "by TKO" even if the AI was also knocked out;
    /// with 2 knockdowns and the flag set it is "by KO".
    /// </summary>
    private string HowDidTheyWin(bool bPlayerWon)
    {
        string sHowTheyWon = string.Empty;

        if (bPlayerWon)
        {
            Debug.Log("Player won: TKO " + Stats.Instance.GetEndofRoundDataForAI().nKnockDown +" KO: " + Stats.Instance.GetEndofRoundDataForAI().GetKnockedOut);
            if (Stats.Instance.GetEndofRoundDataForAI().nKnockDown > 2)
            {
                sHowTheyWon = "by TKO";
            }
            else if (Stats.Instance.GetEndofRoundDataForAI().GetKnockedOut)
            {
                sHowTheyWon = "by KO";
            }
            else
            {
                sHowTheyWon = "by decision";
            }
        }
        else
        {
            if (Stats.Instance.GetEndofRoundDataForPlayer().nKnockDown > 2)
            {
                sHowTheyWon = "by TKO";
            }
            else if (Stats.Instance.GetEndofRoundDataForPlayer().GetKnockedOut)
            {
                sHowTheyWon = "by KO";
            }
            else
            {
                sHowTheyWon = "by decision";
            }
        }
        return sHowTheyWon;
    }	
	
	/// <summary>
	/// Builds three label and value pairs, each on its own line, e.g. (12, 5, 1) gives "Punches
	/// Hit:\n12\nPunches Missed:\n5\nKnockdowns:\n1".
	/// </summary>
	private string MakeStatsString( int nPunchesHit, int nPunchesMissed, int nKnockDowns )
	{
		return ( "Punches Hit:\n" + nPunchesHit + "\nPunches Missed:\n" + nPunchesMissed + "\nKnockdowns:\n" + nKnockDowns );
	}
	
	
	/// <summary>
	/// Acts only while the Quit button is active. Round data is reset first and all stats last. In
	/// between, mini-games-only mode goes to the main menu. Championship mode with a battle level
	/// shows the championship win form when the player won and the rank differs from the stored
	/// one, otherwise the tower form. A battle level outside championship mode goes to the menu,
	/// and any other case loads the next level.
	/// </summary>
	private void Quit()
	{
		if ( GetGuiItem( sBtnQuit ).gameObject.active )
		{
            Stats.Instance.ResetRoundData();
			if ( Settings.Instance.GetJustMiniGames )
			{
				Game.Instance.LoadLevel( Game.eScene.MainMenu );
			}
			else
			if ( Settings.Instance.GetChampionshipModeStatus &&
                Game.Instance.GetBattleLevelManager != null )
			{
				List<Championship.AIBoxer> aiCharacters =
						Championship.Instance.GetCountryAICharacters();
				{
					if ( theRankFromThePast != Stats.Instance.GetRank() &&
	                     Stats.Instance.DidPlayWinTheMatch( false ) )
	                {
						theGuiManager.GuiForm = new GuiFormChampWin( theGuiManager, this, theRankFromThePast );
					}
					else
					{		
						theGuiManager.GuiForm = new GuiFormTower( theGuiManager, this );
					}
				}
			}
            else if (Game.Instance.GetBattleLevelManager != null)
            {
                Game.Instance.LoadLevel(Game.eScene.MainMenu);
            }
			else
			{
                Game.Instance.LoadNextLevel();
			}
			
            Stats.Instance.ResetData();
		}
		
	}
	
	/// <summary>
	/// The null test covers the mini-game scenes, where DisplayStats destroyed the Restart button;
	/// Unity reports a destroyed object as null, so the call does nothing there.
	/// </summary>
	private void Restart()
	{
		Transform theBtnRestart = GetGuiItem( sBtnRestart );
		if ( theBtnRestart != null && theBtnRestart.gameObject.active )
		{
            Game.Instance.LoadLevel(Game.eScene.MainMenu);
			Stats.Instance.ResetData();
		}
	}
	
}
