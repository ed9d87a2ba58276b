/*
 * Shows the intro screen that comes before a jogging, jump-rope, punching-bag or boxing scene.
 * Setup loads the form, plays intro music for the current scene, pauses level time, and subscribes
 * one exit handler to the shared cut-scene event. When that event fires, the handler swaps in the
 * scene's HUD form, stops the intro sound that Setup started, and unpauses time. The steps in
 * Setup run in a fixed order: the form must load before its items are looked up, and both buttons
 * must be found before SetupDescription moves them.
 */
using UnityEngine;

public class GuiFormCutScene : GuiFormController
{
    #region Static ReadOnly Variables
    private const string sFormName = "Form_CutScene";
    private const string sDescription = "HelpDescription";
    #endregion

    #region Private Variables
    private TextMesh theDescription;
    Transform ButtonX,ButtonA;
    #endregion

    /// <summary>
    /// Copies the manager, container and current form from the previous form, then calls Setup, so
    /// constructing this object puts the screen up at once.
    /// </summary>
    public GuiFormCutScene(GuiManager theManager, GuiFormController theForm)
    {
        theGuiManager = theManager;
        theFormContainer = theForm.AccessFormContainer;
        theCurrentForm = theForm.AccessCurrentForm;
        Setup();
    }

    public override void Setup()
    {
        ShowFormLoad(sFormName, true);
        SetupEvents();
        // Jogging, Jumping and Punching share the mini intro, Boxing gets the fight intro, and any
        // other scene plays no music. Each Goto handler stops the same sound ID that was started
        // here.
        if (Game.Instance.GetCurrentScene == Game.eScene.Jogging ||
            Game.Instance.GetCurrentScene == Game.eScene.Jumping ||
            Game.Instance.GetCurrentScene == Game.eScene.Punching)
        {
            Sound.PlaySound(Sound.eSoundID.eMiniIntro, Sound.eChannels.eMusic);
        }
        else if (Game.Instance.GetCurrentScene == Game.eScene.Boxing)
        {
            Sound.PlaySound(Sound.eSoundID.eFightIntro, Sound.eChannels.eMusic);
        }
        // Time stays paused until one of the Goto handlers unpauses it.
        LevelManager.Event_PauseTime();
        // These lookups depend on ShowFormLoad having already loaded the form's items.
        theDescription = GetGuiItem(sDescription).GetComponent<TextMesh>();
        ButtonX = GetGuiItem("ButtonX");
        ButtonA = GetGuiItem("ButtonA");
        SetupDescription();
    }

    protected override void SetupEvents()
    {
        base.SetupEvents();
        // Only one handler is subscribed per scene, and other scenes subscribe none.
        switch (Game.Instance.GetCurrentScene)
        {
            case Game.eScene.Jogging:
                GuiListener.Instance.evnt_FromCutScene += new GuiListener.GuiEventHandlerNoParameters(GotoJogginHUD);
                break;
            case Game.eScene.Jumping:
                GuiListener.Instance.evnt_FromCutScene += new GuiListener.GuiEventHandlerNoParameters(GotoJumpRopeHUD);
                break;
            case Game.eScene.Punching:
                GuiListener.Instance.evnt_FromCutScene += new GuiListener.GuiEventHandlerNoParameters(GotoPunchingHUD);
                break;
            case Game.eScene.Boxing:
                {
                    GuiListener.Instance.evnt_FromCutScene += new GuiListener.GuiEventHandlerNoParameters(GotToBoxingHUD);
                }
                break;
        }
    }

    #region Update Implementation
    public override void Update()
    {

    }
    #endregion

    #region GuiListener Implementation

    public override void ClearEvents()
    {
        // Removing a handler that was never added does nothing on a C# event, so removing all four
        // works whichever one Setup subscribed. A new delegate for the same method and instance
        // compares equal to the one added, so it removes it.
        GuiListener.Instance.evnt_FromCutScene -= new GuiListener.GuiEventHandlerNoParameters(GotoJogginHUD);
        GuiListener.Instance.evnt_FromCutScene -= new GuiListener.GuiEventHandlerNoParameters(GotoJumpRopeHUD);
        GuiListener.Instance.evnt_FromCutScene -= new GuiListener.GuiEventHandlerNoParameters(GotoPunchingHUD);
        GuiListener.Instance.evnt_FromCutScene -= new GuiListener.GuiEventHandlerNoParameters(GotToBoxingHUD);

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

    public void GotoJogginHUD()
    {
        // Passing this lets the next form take over the container and current form held by this
        // one.
        theGuiManager.GuiForm = new GuiFormJog(theGuiManager, this);
        Sound.StopGenericSoundLoop(Sound.eSoundID.eMiniIntro);
        LevelManager.Event_UnPauseTime();
    }

    public void GotoJumpRopeHUD()
    {
        theGuiManager.GuiForm = new GuiFormJumpRope(theGuiManager,this);
        Sound.StopGenericSoundLoop(Sound.eSoundID.eMiniIntro);
        LevelManager.Event_UnPauseTime();
    }

    public void GotoPunchingHUD()
    {
        theGuiManager.GuiForm = new GuiFormPunchingBag(theGuiManager,this);
        Sound.StopGenericSoundLoop(Sound.eSoundID.eMiniIntro);
        LevelManager.Event_UnPauseTime();
    }

    public void GotToBoxingHUD()
    {
        // Unlike the other handlers, this one stops the fight intro, not the mini intro, and
        // starts the battle theme after unpausing.
        theGuiManager.GuiForm = new GuiFormHUD(theGuiManager, this);
        Sound.StopGenericSoundLoop(Sound.eSoundID.eFightIntro);
        LevelManager.Event_UnPauseTime();
        Game.Instance.GetBattleLevelManager.PlayThemeSong();
    }
    #endregion

    void SetupDescription()
    {
        bool bConnected = DeviceManager.Instance.IsConnected();
        bool bIsBoxingLevel = Game.Instance.GetCurrentScene == Game.eScene.Boxing;
        // The button icons show only when a device is connected and the scene is not boxing.
        ButtonA.gameObject.active = bConnected && !bIsBoxingLevel;
        ButtonX.gameObject.active = bConnected && !bIsBoxingLevel;
        if (bConnected)
        {
            // Parenting the icons to the description makes the localPosition values below relative
            // to the text.
            ButtonA.parent = theDescription.transform;
            ButtonX.parent = theDescription.transform;
        }
        switch(Game.Instance.GetCurrentScene)
        {
            case Game.eScene.Jogging:
                if (bConnected)
                {
                    // The runs of spaces leave gaps where the icons sit. ButtonX at x = -80.99
                    // lies left of ButtonA at -52.74, so X fills the first gap and A fills the
                    // second. The offsets are set separately for each sentence.
                    theDescription.text = "Use                     and                     to hit the targets to earn powerups to use in your fight!";
                    ButtonA.localPosition = new Vector3(-52.74048f, -3f, 0);
                    ButtonX.localPosition = new Vector3(-80.98755f, -3f, 0);
                }
                else
                {
                    // With no device connected, the text names left and right punches and no icons
                    // are placed.
                    theDescription.text = "Match Left and Right punch to hit the targets to earn powerups to use in your fight!";
                }
                break;
            case Game.eScene.Jumping:
                if (bConnected)
                {
                    theDescription.text = "Use                     and                     to jump rope to earn powerups to use in your fight!";
                    ButtonA.localPosition = new Vector3(-46.74072f, -3f, 0);
                    ButtonX.localPosition = new Vector3(-75.25024f, -3f, 0);
                }
                else
                {
                    theDescription.text = "Match Left and Right punch to jump rope to earn powerups to use in your fight!";
                }
                break;
            case Game.eScene.Punching:
                if (bConnected)
                {
                    theDescription.text = "Use                     and                     to hit punching bag to earn powerups to use in your fight!";
                    ButtonA.localPosition = new Vector3(-54.01611f, -3f, 0);
                    ButtonX.localPosition = new Vector3(-82.65381f, -3f, 0);
                }
                else
                {
                    theDescription.text = "Match Left and Right punch to hit punching bag to earn powerups to use in your fight!";
                }
                break;
            default:
                theDescription.text = string.Empty;
                break;
        }
    }
}
