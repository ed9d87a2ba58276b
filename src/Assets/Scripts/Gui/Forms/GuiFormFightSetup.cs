/*
 * Sets up a fight before it starts. Setup caches the buttons and check marks and shows the round
 * length as minutes:seconds, with arrows limited to the 30 to 300 range. It also draws the mode
 * and training toggles from Settings, sets the player picture, and fills three star rows from
 * Stats. ClickUp writes straight into shared Settings: the arrows step the round length by 30, the
 * toggle buttons flip their setting through ToggleButton, and Start picks the tower or the regular
 * setup form by championship mode. Customize leaves for the Store scene instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiFormFightSetup : GuiFormController
{
	#region Static ReadOnly Variables
	private const string sFormName		       = "Form_FightSetup";
	private const string sBtnStart		       = "Start";
	private const string sBtnBack		       = "Back";
    private const string sBtnJogTrain          = "Jogging";
    private const string sBtnJumpTrain         = "Jumping";
    private const string sBtnPunchTrain        = "Punching";
    private const string sTxtTimeChange        = "txtTimeChange";
    private const string sBtnChampionshipMode  = "ChampionshipMode";
    private const string sBtnCustomize         = "Customize";
    private const string sBtnLeft              = "TimeLeft";
    private const string sBtnRight             = "TimeRight";
    private const string sPlayerPic            = "PlayerPic";
    private const string sCheckJog             = "CheckJog";
    private const string sCheckJump            = "CheckJump";
    private const string sCheckPunch           = "CheckPunch";
    /// <summary>
    /// Bounds of the round length. nMinTime also serves as the step each arrow click adds or
    /// removes.
    /// </summary>
    const int            nMaxTime              = 300;
    const int            nMinTime              = 30;
	#endregion
	
	#region Private Variables
    private Transform theBtnJogTrain;
    private Transform theBtnJumpTrain;
    private Transform theBtnPunchTrain;
    private Transform theBtnChamp;
    private Transform theBtnRight;
    private Transform theBtnLeft;
    private MeshRenderer thePlayerPic;
    private MeshRenderer theCheckJog;
    private MeshRenderer theCheckJump;
    private MeshRenderer theCheckPunch;
    /// <summary>
    /// Star transforms under each training button's StarHolder, with the holder child's own
    /// transform removed.
    /// </summary>
    private Queue<Transform> theJogStars;
    private Queue<Transform> theJumpStars;
    private Queue<Transform> thePunchStars;
    private TextMesh theTxtTimeChange;
	
	#endregion
    public GuiFormFightSetup(GuiManager theManager, GuiFormController theForm)
    {
        theGuiManager   = theManager;
        theFormContainer= theForm.AccessFormContainer;
        theCurrentForm  = theForm.AccessCurrentForm;
        Setup();
    }
   
    public override void Setup()
    {
        ShowFormLoad( sFormName, true);
        SetupEvents();
        theBtnJogTrain = GetGuiItem(sBtnJogTrain);
        theBtnJumpTrain= GetGuiItem(sBtnJumpTrain);
        theBtnPunchTrain= GetGuiItem(sBtnPunchTrain);
        theBtnChamp = GetGuiItem(sBtnChampionshipMode);
        theBtnLeft = GetGuiItem(sBtnLeft);
        theBtnRight = GetGuiItem(sBtnRight);
        theTxtTimeChange = GetGuiItem(sTxtTimeChange).GetComponent<TextMesh>();
        thePlayerPic = GetGuiItem(sPlayerPic).GetComponent<MeshRenderer>();
        theCheckJog = GetGuiItem(sCheckJog).GetComponent<MeshRenderer>();
        theCheckJump = GetGuiItem(sCheckJump).GetComponent<MeshRenderer>();
        theCheckPunch = GetGuiItem(sCheckPunch).GetComponent<MeshRenderer>();


        // Splits the round length into minutes and zero-padded seconds, so 90 shows as 1:30 and
        // 300 as 5:00.
        string sTime = string.Format("{0}:{1:00}", Settings.Instance.GetTimeDurationForBoxingRound / 60, Settings.Instance.GetTimeDurationForBoxingRound % 60);
        theTxtTimeChange.text = "Time    " + sTime;
        // An arrow already at its limit is hidden, so clicks cannot move the length outside 30 to
        // 300.
        if (Settings.Instance.GetTimeDurationForBoxingRound <= nMinTime)
        {
            theBtnLeft.gameObject.SetActiveRecursively(false);
        }
        if (Settings.Instance.GetTimeDurationForBoxingRound >= nMaxTime)
        {
            theBtnRight.gameObject.SetActiveRecursively(false);
        }
        // With false, ToggleButton only redraws from the current Settings and flips nothing.
        ToggleButton(theBtnChamp , false);
        ToggleButton(theBtnJogTrain, false);
        ToggleButton(theBtnJumpTrain, false);
        ToggleButton(theBtnPunchTrain, false);
        thePlayerPic.material.mainTexture = CharacterModel.Instance.GetVersusImage(); 
        // GetComponentsInChildren includes the StarHolder child's own Transform as the first
        // entry. The Dequeue calls below drop it, leaving the stars.
        thePunchStars = new Queue<Transform>(theBtnPunchTrain.parent.Find("StarHolder").GetChild(0).GetComponentsInChildren<Transform>());
        theJogStars = new Queue<Transform>(theBtnJogTrain.parent.Find("StarHolder").GetChild(0).GetComponentsInChildren<Transform>());
        theJumpStars = new Queue<Transform>(theBtnJumpTrain.parent.Find("StarHolder").GetChild(0).GetComponentsInChildren<Transform>());
        thePunchStars.Dequeue();theJogStars.Dequeue();theJumpStars.Dequeue();
        // Each row reads its own stat: punching uses Punch, jogging uses Recovery and jumping uses
        // Retaliate.
        ShowEarnedStars(thePunchStars.ToArray(), Stats.Instance.GetStarValue(eStar.Punch));
        ShowEarnedStars(theJogStars.ToArray(), Stats.Instance.GetStarValue(eStar.Recovery));
        ShowEarnedStars(theJumpStars.ToArray(), Stats.Instance.GetStarValue(eStar.Retaliate));
    }

    protected override void SetupEvents()
    {
        base.SetupEvents();
    }
	
	#region Update Implementation
    public override void Update()
    {
        
    }
	#endregion
	
	#region GuiListener Implementation
    public override void ClearEvents()
    {
        
    }

    public override void ClickUp(GameObject theObject, int nIndex)
    {
        Gui.PlayClickSound(); 
        switch (theObject.name)
        {
            case sBtnStart:
                // Championship mode goes on to the tower form, and exhibition to the regular setup
                // form.
                if (Settings.Instance.GetChampionshipModeStatus)
                {
                    theGuiManager.GuiForm = new GuiFormTower(theGuiManager, this);
                }
                else
                {
                    theGuiManager.GuiForm = new GuiFormSetup(theGuiManager, this);
                }
                break;
            case sBtnBack:
                theGuiManager.GuiForm = new GuiFormMainMenu(theGuiManager, this);
                break;
            case sBtnCustomize:
                // Loads another scene rather than switching forms.
                Game.Instance.LoadLevel(Game.eScene.Store);
                break;
            case sBtnChampionshipMode:
            case sBtnJogTrain:
            case sBtnJumpTrain:
            case sBtnPunchTrain:
                // With true, ToggleButton flips the matching setting before redrawing.
                ToggleButton(theObject.transform, true);
                break;
            case sBtnLeft:
                // Steps down by 30. For example, 60 becomes 30, which hides the left arrow. The
                // right arrow is shown again because the length is now below the maximum.
                if (Settings.Instance.GetTimeDurationForBoxingRound > nMinTime)
                {
                    Settings.Instance.GetTimeDurationForBoxingRound -= nMinTime;
                    string sTime = string.Format("{0}:{1:00}", Settings.Instance.GetTimeDurationForBoxingRound / 60, Settings.Instance.GetTimeDurationForBoxingRound % 60);
                    theTxtTimeChange.text = "Time    " + sTime;
                    theBtnRight.gameObject.SetActiveRecursively(true);
                    if (Settings.Instance.GetTimeDurationForBoxingRound <= nMinTime)
                    {
                        theBtnLeft.gameObject.SetActiveRecursively(false);
                    }

                    // Called after an arrow is shown or hidden.
                    BttnController.Instance.RecollectAllBttnObjectsWithCache();
                }
                break;
            case sBtnRight:
                if (Settings.Instance.GetTimeDurationForBoxingRound < nMaxTime)
                {
                    // Steps up by 30. For example, 270 becomes 300 and hides the right arrow, and
                    // the left arrow is shown again.
                    Settings.Instance.GetTimeDurationForBoxingRound += nMinTime;
                    string sTime = string.Format("{0}:{1:00}", Settings.Instance.GetTimeDurationForBoxingRound / 60, Settings.Instance.GetTimeDurationForBoxingRound % 60);
                    theTxtTimeChange.text = "Time    " + sTime;
                    theBtnLeft.gameObject.SetActiveRecursively(true);
                    if (Settings.Instance.GetTimeDurationForBoxingRound >= nMaxTime)
                    {
                        theBtnRight.gameObject.SetActiveRecursively(false);
                    }
                    BttnController.Instance.RecollectAllBttnObjectsWithCache();
                }
                break;
        }
    }

    public override void ClickDown(GameObject theObject, int nIndex)
    {
        
    }

    public override void ClickExit(GameObject theObject, int nIndex)
    {
        
    }
    #endregion
    /// <summary>
    /// Visits each child of the button that has a MeshRenderer and handles it by the button's name.
    /// For the championship button, only children that also carry a TextMesh flip the flag and
    /// update the label. For the training buttons, each such child gets the alpha of the current
    /// setting.
    /// </summary>
    public void ToggleButton(Transform theObject, bool bButtonClick)
    {
        for (int count = 0; count < theObject.transform.childCount; ++count)
        {
            if (null != theObject.GetChild(count).GetComponent<MeshRenderer>())
            {
                MeshRenderer theCheck = theObject.GetChild(count).GetComponent<MeshRenderer>();
                switch (theObject.name)
                {
                    case sBtnChampionshipMode:
                        if (null != theObject.GetChild(count).GetComponent<TextMesh>())
                        {
                            if (bButtonClick)
                            {
                                Debug.Log("FDF");
                                // Negates the shared championship flag, which Start later reads to
                                // choose the next form.
                                Settings.Instance.GetChampionshipModeStatus = Settings.Instance.GetChampionshipModeStatus ? false : true;
                            }
                            TextMesh theText = theObject.GetChild(count).GetComponent<TextMesh>();
                            // The label always reflects the flag after any flip, so Setup's redraw
                            // and a click show the same text.
                            theText.text = Settings.Instance.GetChampionshipModeStatus ? "Championship Mode" : "Exhibition Mode";
                            Debug.Log(theText.text);
                        }
                        break;
                    case sBtnJogTrain:
                        if (bButtonClick)
                        {
                            Settings.Instance.GetJogTrainingOnOff = Settings.Instance.GetJogTrainingOnOff ? false : true;
                        }
                        // When on, both the button child and the jog check mark are fully opaque.
                        // When off, the child drops to half alpha and the check mark to 0, hiding
                        // it.
                        float fAlpha = Settings.Instance.GetJogTrainingOnOff ? 1 : 0.5f;
                        theCheck.material.SetColor("_Color", new Color(1, 1, 1, fAlpha));
                        if (fAlpha != 1)
                        {
                            fAlpha = 0;
                        }
                        theCheckJog.material.SetColor("_Color", new Color(1, 1, 1, fAlpha));
                        break;
                    case sBtnJumpTrain:
                        if (bButtonClick)
                        {
                            Settings.Instance.GetJumpTrainingOnOff = Settings.Instance.GetJumpTrainingOnOff ? false : true;
                        }
                        // Uses the same alpha scheme as jogging, applied to the jump check mark.
                        float fAlpha2 = Settings.Instance.GetJumpTrainingOnOff ? 1 : 0.5f;
                        theCheck.material.SetColor("_Color", new Color(1, 1, 1, fAlpha2));
                        if (fAlpha2 != 1)
                        {
                            fAlpha2 = 0;
                        }
                        theCheckJump.material.SetColor("_Color", new Color(1, 1, 1, fAlpha2));
                        break;
                    case sBtnPunchTrain:
                        if (bButtonClick)
                        {
                            Settings.Instance.GetPunchTrainingOnOff = Settings.Instance.GetPunchTrainingOnOff ? false : true;
                        }
                        // Uses the same alpha scheme as jogging, applied to the punch check mark.
                        float fAlpha3 = Settings.Instance.GetPunchTrainingOnOff ? 1 : 0.5f;
                        theCheck.material.SetColor("_Color", new Color(1, 1, 1, fAlpha3));
                        if (fAlpha3 != 1)
                        {
                            fAlpha3 = 0;
                        }
                        theCheckPunch.material.SetColor("_Color", new Color(1, 1, 1, fAlpha3));
                        break;
                }
            }
        }
    }

    public void ShowEarnedStars(Transform[] theStars, int nStarValue)
    {
        // Caps the value at 3, so larger stat values still light at most three stars.
        if (nStarValue > 3)
        {
            nStarValue = 3;
        }
        // First hides all three stars, then shows the first nStarValue of them. A value of 2 shows
        // stars 0 and 1, 5 shows all three, and 0 or less shows none. The array must hold at least
        // three entries.
        for (int n = 0; n < 3; ++n)
        {
            theStars[n].gameObject.SetActiveRecursively(false);
        }

        for(int n = 0; n < nStarValue; ++n)
        {
            theStars[n].gameObject.SetActiveRecursively(true);
        }
    }
}
