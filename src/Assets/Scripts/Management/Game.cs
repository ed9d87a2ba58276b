/*
 * Maps each loaded Unity scene to a game mode, builds a GuiManager and a matching level manager
 * for it, and forwards Update, FixedUpdate and OnGUI to them. Scene changes go through LoadLevel,
 * which records the target and previous scene in static fields. Most targets go through the
 * loading scene first. There, Awake sees the load scene, waits briefly in a coroutine, and then
 * LoadLevelFromCurrentSelection picks the real scene from the player's rank. Because the scene
 * choice lives in statics, the Game in the next scene reads what the previous one wrote. It also
 * tracks named stoppable coroutines and a timed lock on GUI input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Game : MonoBehaviour
{
    #region PRIVATE_VARIABLES
    private GuiManager theGuiManager;
    private LevelManager theLevelManager;
    /// <summary>
    /// Set by Setup to the Game that woke most recently; the Instance getter creates one from the
    /// prefab only while this is null.
    /// </summary>
    private static Game theInstance = null;

    /// <summary>
    /// Static so the target survives the scene load: LoadLevel writes it before loading, and the
    /// next scene's Game reads it.
    /// </summary>
    private static eScene theSceneToGoTo;
    private static eScene theLastScene;
    /// <summary>
    /// Stays false after each WaitForGUIInput call until its delay has elapsed.
    /// </summary>
    private bool bCanUseGUI = false;

	/// <summary>
	/// Keyed by name, so at most one UniqueCoroutine per name is tracked at a time.
	/// </summary>
	private Dictionary<string, UniqueCoroutine> theCoroutineDic = new Dictionary<string, UniqueCoroutine>();

    /// <summary>
    /// These strings are compared against Application.loadedLevelName and passed to
    /// Application.LoadLevel, so they must match the build's scene names exactly.
    /// </summary>
    public struct SceneLevels
    {
        public const string sMainMenu = "MainMenu";
        public const string sMiniGameWarehouse = "MiniGamesWarehouse";
        public const string sMiniGameDock = "MiniGamesDock";
        public const string sMiniGameIcehouse = "MiniGamesIcehouse";
        public const string sBoxingLocal = "BattleWarehouse";
        public const string sBoxingRegional = "BattleDock";
        public const string sBoxingNational = "BattleIcehouse";
        public const string sLoad = "LoadScene";
        public const string sStore = "LockerRoom_ENV";
    }
    #endregion

    #region GETTERS_AND_SETTERS
    /// <summary>
    /// The three mini games share the same scenes, so InitialScene reads this static to tell which
    /// mini game a freshly loaded mini-game scene is for.
    /// </summary>
    private static eScene theCurrentScene = eScene.MainMenu;
    public eScene GetSceneToGoTo
    {
        get { return theSceneToGoTo; }
    }

    public eScene GetCurrentScene
    {
        get { return theCurrentScene; }
    }

    public eScene GetLastScene
    {
        get { return theLastScene; }
    }

    public static Game Instance
    {
        get
        {
            if (null == theInstance)
            {
                // Instantiating runs the new object's Awake, whose Setup assigns theInstance again
                // to that same object.
                theInstance = (Game)GameObject.Instantiate(Resources.Load("Prefabs/Game", typeof(Game)), new Vector3(5000.0f, 5000.0f, 5000.0f), Quaternion.identity);
                theInstance.name = "Game";
            }
            return theInstance;
        }
    }

    public GuiManager GetGuiManager
    {
        get { return this.theGuiManager; }
    }

    public LevelManager GetLevelManager
    {
        get { return this.theLevelManager; }
    }

    public BattleLevelManager GetBattleLevelManager
    {
        get
        {
            // Compares the exact runtime type, so a subclass of BattleLevelManager would also give
            // null here; the same holds for the getters below.
            if (theLevelManager.GetType() == typeof(BattleLevelManager))
            {
                return ((BattleLevelManager)theLevelManager);
            }
            return null;
        }
    }

    public MainMenuLevelManager GetMainMenuLevelManager
    {
        get
        {
            if (theLevelManager.GetType() == typeof(MainMenuLevelManager))
            {
                return ((MainMenuLevelManager)theLevelManager);
            }
            return null;
        }
    }

    public JoggingLevelManager GetJoggingLevelManager
    {
        get
        {
            if (theLevelManager.GetType() == typeof(JoggingLevelManager))
            {
                return ((JoggingLevelManager)theLevelManager);
            }
            return null;
        }
    }

    public JumpRopeLevelManager GetJumpRopeLevelManager
    {
        get
        {
            if (theLevelManager.GetType() == typeof(JumpRopeLevelManager))
            {
                return ((JumpRopeLevelManager)theLevelManager);
            }
            return null;
        }
    }

    public PunchingLevelManager GetPunchingLevelManager
    {
        get
        {
            Debug.Log(theLevelManager);
            if (theLevelManager.GetType() == typeof(PunchingLevelManager))
            {
                return ((PunchingLevelManager)theLevelManager);
            }
            return null;
        }
    }
    #endregion

    #region PRIVATE Methods
    // Use this for initialization
    void Awake()
    {
        // Order matters: DeviceManager must initialise first, InitialScene must set
        // theCurrentScene before Setup switches on it, and LoadActualScene only acts once the
        // managers exist.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        DeviceManager.Init(); //Needs to go First
        BttnController.Init();
        theCurrentScene = InitialScene();
        Setup();
        LoadActualScene();
    }

    // Update is called once per frame
    void Update()
    {
        // The GUI is updated before the level manager each frame.
        theGuiManager.Update();
        theLevelManager.Update();
    }

    void FixedUpdate()
    {
        theLevelManager.FixedUpdate();
    }

    void OnGUI()
    {
        theLevelManager.OnGUI();
    }

    void OnDestroy()
    {
    }

    private void Setup()
    {
        // For eScene.None no case matches, so neither manager is created.
        theInstance = this;
        switch (theCurrentScene)
        {
            case eScene.MainMenu:
                theCurrentScene = eScene.MainMenu;
                theLevelManager = new MainMenuLevelManager(this);
                theGuiManager = new GuiManager(this);
                break;
            case eScene.Boxing:
                theCurrentScene = eScene.Boxing;
                theGuiManager = new GuiManager(this);
                theLevelManager = new BattleLevelManager(this);
                break;
            case eScene.Jogging:
                theCurrentScene = eScene.Jogging;
                theGuiManager = new GuiManager(this);
                theLevelManager = new JoggingLevelManager(this);
                break;
            case eScene.Jumping:
                theCurrentScene = eScene.Jumping;
                theGuiManager = new GuiManager(this);
                theLevelManager = new JumpRopeLevelManager(this);
                break;
            case eScene.Punching:
                theCurrentScene = eScene.Punching;
                theGuiManager = new GuiManager(this);
                theLevelManager = new PunchingLevelManager(this);
                break;
            case eScene.Store:
                theCurrentScene = eScene.Store;
                theGuiManager = new GuiManager(this);
                theLevelManager = new StoreLevelManager(this);
                break;
            case eScene.Load:
                theCurrentScene = eScene.Load;
                theGuiManager = new GuiManager(this);
                theLevelManager = new LoadLevelManager(this);
                break;
        }
    }

    /// <summary>
    /// Jumping and Punching skip the loading screen. Example: during Jogging, LoadLevel(Jumping)
    /// sets the last scene to Jogging, and LoadLevelFromCurrentSelection rebuilds the managers in
    /// the same Unity scene instead of loading one.
    /// </summary>
    public void LoadLevel(eScene theScene)
    {
        theSceneToGoTo = theScene;
        theLastScene = theCurrentScene;
        if (
            theScene != eScene.Jumping
            &&
            theScene != eScene.Punching
            )
        {
            //We want to show a loading Screen BEFORE we load the next level so that
            //internally we can control the differences
            theCurrentScene = eScene.Load;
            // The loading scene's own Game finishes the trip in Awake through LoadActualScene.
            Application.LoadLevel(SceneLevels.sLoad);
        }
        else
        {
            LoadLevelFromCurrentSelection();
        }
    }

    /// <summary>
    /// Sets the current scene to the target first, so when the new scene loads, InitialScene sees
    /// the target mode.
    /// </summary>
    private void LoadLevelFromCurrentSelection()
    {
        theCurrentScene = theSceneToGoTo;
        switch (theSceneToGoTo)
        {
            case eScene.Boxing:
                // National and Win share the Icehouse arena.
                Stats.Instance.ResetStarDataToEarnedValues();
                switch (Stats.Instance.GetRank())
                {
                    case eRank.Local: Application.LoadLevel(SceneLevels.sBoxingLocal); break;
                    case eRank.National:
                    case eRank.Win: Application.LoadLevel(SceneLevels.sBoxingNational); break;
                    case eRank.Regional: Application.LoadLevel(SceneLevels.sBoxingRegional); break;
                }
                break;
            case eScene.Jogging: 
            case eScene.Jumping:
            case eScene.Punching:
                // Trace from the menu: LoadLevel(Jogging) sets last to MainMenu and loads
                // LoadScene; after the delay this branch loads the rank's mini-game scene, and
                // that scene's InitialScene returns Jogging. From any other last scene, the
                // managers are rebuilt where the game already is.
                if(theLastScene == eScene.MainMenu)
                {
                    switch (Stats.Instance.GetRank())
                    {
                        case eRank.Local: Application.LoadLevel(SceneLevels.sMiniGameWarehouse); break;
                        case eRank.National:
                        case eRank.Win: Application.LoadLevel(SceneLevels.sMiniGameIcehouse); break;
                        case eRank.Regional: Application.LoadLevel(SceneLevels.sMiniGameDock); break;
                    }
                }
                else
                {
                    // Setup creates a fresh GuiManager and the level manager for theCurrentScene
                    // without loading a Unity scene.
                    Setup();
                }
                break;
            case eScene.MainMenu: Application.LoadLevel(SceneLevels.sMainMenu); break;
            case eScene.Store: Application.LoadLevel(SceneLevels.sStore); break;
        }
    }

    /// <summary>
    /// Decides by the loaded Unity scene name. A boxing scene goes to boxing again, and the main
    /// menu starts jogging. Mini games chain Jogging, then Jumping if enabled, then Punching if
    /// enabled, then Boxing. Any other scene does nothing.
    /// </summary>
    public void LoadNextLevel()
    {
        switch(Application.loadedLevelName)
        {
            //If on Boxing Scene return back to mainmenu or next fight
            case SceneLevels.sBoxingLocal:
            case SceneLevels.sBoxingNational:
            case SceneLevels.sBoxingRegional:
                LoadLevel(eScene.Boxing);
                break;

            //If in miniGames go to next mini game if enabled or go to boxing scene
            case SceneLevels.sMiniGameWarehouse:
            case SceneLevels.sMiniGameDock:
            case SceneLevels.sMiniGameIcehouse:
                if(theCurrentScene == eScene.Jogging)
                {
                    if(Settings.Instance.GetJumpTrainingOnOff)
                    {
                        theSceneToGoTo = eScene.Jumping;
                        LoadLevel(eScene.Jumping);
                    }
                    else if(Settings.Instance.GetPunchTrainingOnOff)
                    {
                        theSceneToGoTo = eScene.Punching;
                        LoadLevel(eScene.Punching);
                    }
                    else
                    {
                        theSceneToGoTo = eScene.Boxing;
                        LoadLevel(eScene.Boxing); 
                    }
                }
                else if (theCurrentScene == eScene.Jumping)
                {
                    if (Settings.Instance.GetPunchTrainingOnOff)
                    {
                        theSceneToGoTo = eScene.Punching;
                        LoadLevel(eScene.Punching);
                    }
                    else
                    {
                        theSceneToGoTo = eScene.Boxing;
                        LoadLevel(eScene.Boxing);
                    }
                }
                else if (theCurrentScene == eScene.Punching)
                {
                    theSceneToGoTo = eScene.Boxing;
                    LoadLevel(eScene.Boxing); 
                }
                break;
            case SceneLevels.sMainMenu:
                LoadLevel(eScene.Jogging);
                break;
        }
    }

    IEnumerator IELoadActualScene()
    {
        // Both branches wait the same 0.001 s; the yield moves the real load out of Awake into a
        // later frame.
        if(eScene.Boxing == theSceneToGoTo)
        {
            yield return new WaitForSeconds(0.001f);
        }
        else
        {
            yield return new WaitForSeconds(0.001f);
        }
        LoadLevelFromCurrentSelection();
    }

    private void LoadActualScene()
    {
        // Only the loading scene forwards to the real target, so Awake in other scenes leaves the
        // scene as it is.
        if (SceneLevels.sLoad == Application.loadedLevelName)
        {
            StartCoroutine(IELoadActualScene());
        }
    }

    /// <summary>
    /// Maps the loaded scene to a mode; unknown scene names give eScene.None.
    /// </summary>
    private eScene InitialScene()
    {
        switch (Application.loadedLevelName)
        {
            case SceneLevels.sBoxingLocal:
            case SceneLevels.sBoxingNational:
            case SceneLevels.sBoxingRegional:
                return eScene.Boxing;
            case SceneLevels.sMiniGameWarehouse:
            case SceneLevels.sMiniGameDock:
            case SceneLevels.sMiniGameIcehouse:
                // The static still holds the target set by LoadLevelFromCurrentSelection, so
                // Punching or Jumping is kept, and anything else defaults to Jogging.
                if(theCurrentScene == eScene.Punching)
                {
                    return eScene.Punching;
                }
                else if (theCurrentScene == eScene.Jumping)
                {
                    return eScene.Jumping;
                }
                return eScene.Jogging;
            case SceneLevels.sMainMenu:
                    return eScene.MainMenu;
            case SceneLevels.sLoad:
                    return eScene.Load;
            case SceneLevels.sStore:
                return eScene.Store;
        }
        return eScene.None;
    }
	#endregion
	
	#region Helper Methods
	/// <summary>
	/// None comes last and is returned by InitialScene when no scene name matches.
	/// </summary>
	public enum eScene
    {
        Boxing = 0,
        Jogging,
        Jumping,
        Punching,
        MainMenu,
        Store,
        Load,
        None
    }

	/*
		Calls an IEnumerator that can be stopped before their natural completion.
		Stopping will ensure that no more code is executed in that routine.

		Useful for any time calling StopCoroutine isn't enough.

		See UniqueCoroutine for information.
	*/
	public void UCoroutine(MonoBehaviour behaviour, IEnumerator enumerator, string _name)
	{
		// Stops any earlier routine with this name first, so the Add below never meets a duplicate
		// key.
		StopUCoroutine(_name);

		// A null behaviour makes the routine run on this Game.
		if (null == behaviour)
		{
			behaviour = this;
		}
		
		// The UniqueCoroutine constructor starts the routine at once.
		theCoroutineDic.Add(_name, new UniqueCoroutine(behaviour, enumerator, _name));
	}
	
	/// <summary>
	/// Setting stop makes the wrapper's next MoveNext return false, so the routine ends at its next
	/// step, not mid-step. Returns whether a routine with that name was tracked.
	/// </summary>
	public bool StopUCoroutine(string _name)
	{
		if (theCoroutineDic.ContainsKey(_name))
		{
			theCoroutineDic[_name].stop = true;
			theCoroutineDic.Remove(_name);
			return true;
		}
		
		return false;
	}
	#endregion

	#region BATTLE_INPUT
	public bool CanUserClickGUI
    {
        get { return bCanUseGUI; }
    }

    public void WaitForGUIInput(float fTime)
    {
        bCanUseGUI = false;
        // Stopping by string only affects coroutines started by string, which is why both calls
        // use the name. Example: calling this with 2 s, then again 1 s later with 2 s, reopens
        // input 3 s after the first call.
        StopCoroutine("IEWaitForGUIInput");
        StartCoroutine("IEWaitForGUIInput", fTime);
    }

    IEnumerator IEWaitForGUIInput(float fTime)
    {
        yield return new WaitForSeconds(fTime);
        bCanUseGUI = true;
    }
    #endregion
}
