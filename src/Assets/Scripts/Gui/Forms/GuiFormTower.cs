using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// Career-ladder form. It lists the opponents for the current rank and marks the player's place
/// among them. Start and Back lead to different places depending on which form opened it.
/// </summary>
public class GuiFormTower : GuiFormController
{
    // Form name
    private const string sFormName = "Form_Tower";

    // Controls
    private const string sBtnStart = "Start";
    private const string sBtnBack = "Back";
    private const string sScrollListEnemy = "ScrollListEnemy";
    private const string sBtnEnemyTower = "BtnEnemyTower";
    private const string sBtnYou = "BtnYou";

    // Content
    private const string sDisplayEnemy = "CurrentEnemy";
    private const string sDisplayLevel = "CurrentRank";
    private const string sChampPicture = "Picture";
    private const string sCheck = "Check";

    // Spot info
    private const string sMatchNumber = "MatchNumber";

    // Stats
    private const string sNumWins = "NumWins";
    private const string sNumLosses = "NumLosses";

    // Spacing
    private const float fSpaceBetween = 5.1f;

    // Guts of the screen
    private TextMesh theCurrentEnemy;
    private TextMesh theCurrentLevel;
    private TextMesh theCurrentMatch;
    private TextMesh theNumWins;
    private TextMesh theNumLosses;
    private MeshRenderer theChampionshipLogo;

    private UISlideEnemyList theSlideContainerObjectEnemy;
    private List<Championship.AIBoxer> theListOfEnemies;

    private TextMesh theCheckText;

    private GuiFormController thePreviousForm;

    /// <summary>
    /// Constructor
    /// 
    /// Inputs: theManager - Reference to the GuiManager
    ///         theForm - Reference to the previous form
    /// </summary>
    public GuiFormTower( GuiManager theManager, GuiFormController theForm )
    {
        // These fields are set before Setup runs. ShowFormLoad parents the new form under
        // theFormContainer, and the base SetupEvents reads theCurrentForm.
        theGuiManager = theManager;
        theFormContainer = theForm.AccessFormContainer;
        theCurrentForm = theForm.AccessCurrentForm;

        // Save it off
        thePreviousForm = theForm;

        // thePreviousForm is kept for the life of the form because Progress and Back branch on its
        // type.
        Setup();
    }

    /// <summary>
    /// Handles the setup
    /// </summary>
    public override void Setup()
    {
        // Load the form
        ShowFormLoad( sFormName, true );

        // Register for Events
        SetupEvents();

        // Finish setuping up the rest of the components
        theCurrentEnemy = GetGuiItem( sDisplayEnemy ).GetComponent<TextMesh>();
        // GetGuiItem only works after SetupEvents has built the item table. A missing item name
        // returns null, and GetComponent then throws.
        theCurrentLevel = GetGuiItem( sDisplayLevel ).GetComponent<TextMesh>();
        theCurrentMatch = GetGuiItem( sMatchNumber ).GetComponent<TextMesh>();
        theNumWins      = GetGuiItem( sNumWins ).GetComponent<TextMesh>();
        theNumLosses    = GetGuiItem( sNumLosses ).GetComponent<TextMesh>();

        // Setup wins and Losses
        if( CharacterModel.eGender.Female == CharacterModel.Instance.GetGender() )
        {
            // Win and loss totals are stored separately per gender. The player's current gender
            // picks which pair is shown.
            theNumWins.text  = System.Convert.ToInt32( Stats.Instance.theStats[ "TotalFemaleWins" ] ).ToString();
            theNumLosses.text = System.Convert.ToInt32( Stats.Instance.theStats[ "TotalFemaleLosses" ] ).ToString();
        }
        else
        {
            theNumWins.text = System.Convert.ToInt32( Stats.Instance.theStats[ "TotalMaleWins" ] ).ToString();
            theNumLosses.text = System.Convert.ToInt32( Stats.Instance.theStats[ "TotalMaleLosses" ] ).ToString();
        }

        theChampionshipLogo = GetGuiItem( sChampPicture ).GetComponent<MeshRenderer>();
        theCheckText        = GetGuiItem( sCheck ).GetComponent<TextMesh>();
    
        // Clear out scroll crap
        ClearScrolList();

        // Slide items
        SetUpSlideItemsEnemy( Stats.Instance.GetRank() );

        // Set the triange
        theChampionshipLogo.material.mainTexture = Stats.Instance.LoadChampionshipIcon( Stats.Instance.GetRank() );

        // Check to see if we are at the main menu
        if( null != Game.Instance.GetMainMenuLevelManager )
        {
            // The check label is set only when the main-menu level manager exists. Otherwise it
            // keeps its prefab text.
            theCheckText.text = GuiFormSetup.YouWillLoseYourStars();
        }
    }

    /// <summary>
    /// Register for events
    /// </summary>
    protected override void SetupEvents()
    {
        base.SetupEvents();

        // Each controller button fires both its action and the click sound. ClearEvents removes
        // the same four pairs, so the two lists must change together.
        GuiListener.Instance.evnt_RightControllerButtonTop += new GuiListener.GuiEventHandlerNoParameters( Progress );
        GuiListener.Instance.evnt_RightControllerButtonTop += new GuiListener.GuiEventHandlerNoParameters( Gui.PlayClickSound );
        GuiListener.Instance.evnt_RightControllerButtonBottom += new GuiListener.GuiEventHandlerNoParameters( Back );
        GuiListener.Instance.evnt_RightControllerButtonBottom += new GuiListener.GuiEventHandlerNoParameters( Gui.PlayClickSound );
    }

    /// <summary>
    /// Run function for this form
    /// </summary>
    public override void Update()
    {
    }

    /// <summary>
    /// Clear the events
    /// </summary>
    public override void ClearEvents()
    {
        // Removing with a new delegate still works because delegate equality compares target and
        // method. These match the instances added in SetupEvents.
        GuiListener.Instance.evnt_RightControllerButtonTop -= new GuiListener.GuiEventHandlerNoParameters( Progress );
        GuiListener.Instance.evnt_RightControllerButtonTop -= new GuiListener.GuiEventHandlerNoParameters( Gui.PlayClickSound );
        GuiListener.Instance.evnt_RightControllerButtonBottom -= new GuiListener.GuiEventHandlerNoParameters( Back );
        GuiListener.Instance.evnt_RightControllerButtonBottom -= new GuiListener.GuiEventHandlerNoParameters( Gui.PlayClickSound );
    }

    /// <summary>
    ///  UP - Handle the clicking of the buttons
    /// </summary>
    /// <param name="theObject"></param>
    /// <param name="nIndex"></param>
    public override void ClickUp( GameObject theObject, int nIndex )
    {
        // Click the mouse
        Gui.PlayClickSound();

        // Buttons are matched by GameObject name, so the prefab names must equal sBtnStart and
        // sBtnBack exactly.
        switch( theObject.name )
        {
            // Start
            case ( sBtnStart ):
                Progress();
                break;

            // Back
            case ( sBtnBack ):
                Back();
                break;
        }
    }

    /// <summary>
    /// Down - Handle the clicking of the buttons
    /// </summary>
    /// <param name="theObject"></param>
    /// <param name="nIndex"></param>
    public override void ClickDown( GameObject theObject, int nIndex )
    {
    }

    /// <summary>
    /// Exit - Handle the clicking of the buttons
    /// </summary>
    /// <param name="theObject"></param>
    /// <param name="nIndex"></param>
    public override void ClickExit( GameObject theObject, int nIndex )
    {
    }

    /// <summary>
    /// This function progesses to the next match
    /// </summary>
    private void Progress()
    {
        // coming from a loss
        if( ( typeof( GuiFormWrapUp ) != thePreviousForm.GetType() ) && ( typeof( GuiFormChampWin ) != thePreviousForm.GetType() ) )
        {
            // Check if boxer needs some training, if so go to training
            if ((true == Settings.Instance.GetJogTrainingOnOff ) &&
                ( Game.eScene.Jogging != Game.Instance.GetCurrentScene ) )
            {
                // Training scenes are tried in the order jogging, jumping, punching. An enabled
                // scene is passed over only when it is already running, so the first enabled scene
                // that is not currently loaded is chosen.
                Game.Instance.LoadLevel(Game.eScene.Jogging);
            }
            else if ((true == Settings.Instance.GetJumpTrainingOnOff) &&
                ( Game.eScene.Jumping != Game.Instance.GetCurrentScene ) )
            {
                Game.Instance.LoadLevel(Game.eScene.Jumping);
            }
            else if ((true == Settings.Instance.GetPunchTrainingOnOff) &&
                ( Game.eScene.Punching != Game.Instance.GetCurrentScene ) )
            {
                Game.Instance.LoadLevel(Game.eScene.Punching);
            }
            else
            { // train is done
                // This is reached when every training option is off, or when the only enabled ones
                // are already the current scene.
                Game.Instance.LoadLevel(Game.eScene.Boxing);
            }
        }
        // coming from a win
        else
        {
            // Here the form was opened from WrapUp or ChampWin, right after a match, so the level
            // sequence advances and training is skipped.
            Game.Instance.LoadNextLevel();
        }
    }

    /// <summary>
    /// This function goes back to the other form
    /// </summary>
    private void Back()
    {
        // Check if we are in the game mode
        if( ( typeof( GuiFormWrapUp ) != thePreviousForm.GetType() ) &&
            ( typeof( GuiFormChampWin ) != thePreviousForm.GetType() ) )
        {
            // Create or form
            theGuiManager.GuiForm = new GuiFormCharacterSelect( theGuiManager, this );
        }
        else
        {
            // Kick back to main menu
            Game.Instance.LoadLevel(Game.eScene.MainMenu);
        }
    }

    /// <summary>
    /// This function sets the slider
    /// </summary>
    private void SetUpSlideItemsEnemy( eRank theRank )
    {
        // Setup
        theListOfEnemies = Championship.Instance.GetCharacterBios();

        // The bios list is only the fallback for ranks not listed here. Each listed rank replaces
        // it with that tier's AI roster, and Win shares the national roster.
        switch( theRank )
        {
            // Lcoal
            case( eRank.Local ):
                theListOfEnemies = Championship.Instance.GetLocalAICharacters();
                break;

            // regional
            case( eRank.Regional ):
                theListOfEnemies = Championship.Instance.GetRegionalAICharacters();
                break;

            // National and win
            case ( eRank.National ):
            case ( eRank.Win ):
                theListOfEnemies = Championship.Instance.GetCountryAICharacters();
                break;
        }

        // Get the transform for the objects
        Transform theScrollContainer = GetGuiItem( sScrollListEnemy );

        // Sanity check
        if( ( null != theScrollContainer ) &&
            ( null != theListOfEnemies ) )
        {
            // Items
            SlideItems theSlideItems = SetupSlideItems( theScrollContainer, theListOfEnemies.Count, sBtnEnemyTower );

            // Slide Container
            theSlideContainerObjectEnemy = new UISlideEnemyList( theListOfEnemies, theSlideItems );

            // Resize the slider spot
            BoxCollider theSlider = theSlideContainerObjectEnemy.GetController.GetComponent<BoxCollider>();
            theSlider.size = new Vector3( theSlider.size.x, theSlider.size.y, theSlider.size.z );

            // DEBUG
            Debug.Log(Stats.Instance.GetOpponent() + " AND " + Stats.Instance.GetRank());

            // Get the correct index
            int i = Championship.FindOpponentIndex( theListOfEnemies, Stats.Instance.GetOpponent(), Stats.Instance.GetRank() );

                // i indexes both theListOfEnemies and the slide items, of which SetupSlideItems
                // made one per enemy. FindOpponentIndex must return a value in range, or this line
                // and the labels below throw.
                Transform theLast = theSlideContainerObjectEnemy.GetSlideItems[ i ].transform;

                // Setup the prefab object
                ObderexUIListButton prefabYou = ResourceCache.Load( sRootDirectortFormElements + sBtnYou, typeof( ObderexUIListButton ) ) as ObderexUIListButton;
                // The loaded prefab is cloned so the cached asset itself is never edited.
                prefabYou = GameObject.Instantiate( prefabYou ) as ObderexUIListButton;

                // Get the character image
                MeshRenderer theMesh = prefabYou.transform.FindChild( sChampPicture ).GetComponent<MeshRenderer>();
                theMesh.material.mainTexture = CharacterModel.Instance.GetVersusImage();

                // The next one in the chain
                prefabYou.transform.parent = theLast;

                // The marker is parented to the opponent's slot before this local offset is set,
                // so it lands 8 units left of that opponent. The later reparent keeps that world
                // position.
                prefabYou.transform.localPosition = new Vector3( -8.0f, 0.0f, 0.0f);

                Touch theSlide = theSlideContainerObjectEnemy.GetController.gameObject.GetComponent<Touch>();
                // Touch dragging is turned off so the list stays at the position computed below.
                theSlide.enabled = false;

                prefabYou.transform.parent = theSlideContainerObjectEnemy.GetController.transform.parent;

                // Visuals
                Vector3 tempPos = theSlideContainerObjectEnemy.GetController.transform.parent.localPosition;
                // The list is lowered by one slot height per match already passed. For example, i
                // = 3 lowers it by 3 * 5.1 = 15.3.
                tempPos.y -= fSpaceBetween * i;
                theSlideContainerObjectEnemy.GetController.transform.parent.localPosition = tempPos;

                // Mark the custom items (double YOU items in the tower)
                theSlideContainerObjectEnemy.SetLockedSlideItems(i);

                if ( i < theListOfEnemies.Count)
                {
                    // The coroutine runs on Game because this form is not a MonoBehaviour and
                    // cannot start coroutines itself.
                    Game.Instance.StartCoroutine( IEMoveToNextSpot());
                }

            // Setup the labels
          
            theCurrentEnemy.text  = theListOfEnemies[ i ].sName ;
            // The rank goes on the first line and "Match" on the second. The match number is i +
            // 1, so the first opponent shows as 1.
            theCurrentLevel.text  = theListOfEnemies[ i ].eRank.ToString() + "\nMatch";
            theCurrentMatch.text = (i+1).ToString();

        }
    }


    /// <summary>
    /// Jumps the list controller up one slot, then steps it back down until it reaches its start
    /// height. The final assignment snaps it there and removes any overshoot.
    /// </summary>
    private IEnumerator IEMoveToNextSpot()
    {
        Transform movingObj = theSlideContainerObjectEnemy.GetController.transform;
       Vector3 newPos = movingObj.localPosition;
        newPos.y += fSpaceBetween;
        movingObj.localPosition = newPos;
        Vector3 theEndingPosition = newPos;
        theEndingPosition.y -= fSpaceBetween;

        // Screen.height / (Screen.height * 10000) equals 1/10000, so after the multiply the step
        // is Screen.height / 10000. For example, 1080 px gives 0.108 per step, which takes about
        // 48 steps to cover 5.1.
        float fChange = Screen.height / (Screen.height * 10000f);
        fChange *= Screen.height;
        while (movingObj.localPosition.y > theEndingPosition.y)
        {
            // A wait shorter than one frame still resumes at most once per frame, so the slide
            // speed follows the frame rate.
            yield return new WaitForSeconds(0.001f);
            newPos.y -= fChange;
            movingObj.localPosition = newPos;
            
            
        }
        // Assign final position.
        movingObj.localPosition = theEndingPosition;
        
    }




    /// <summary>
    /// Destroys the scroll list for the slider
    /// </summary>
    private void ClearScrolList()
    {
        // Get the transform for the objects
        Transform theScrollContainer = GetGuiItem( sScrollListEnemy );

        if( null != theScrollContainer )
        {
            // Destroy is deferred to the end of the frame, so childCount and the child indices
            // stay stable during this loop.
            for( int i = 0; i < theScrollContainer.childCount; ++i )
            {
                GameObject.Destroy( theScrollContainer.GetChild( i ).gameObject );
            }
        }
    }

    /// <summary>
    /// This function creates the settings data for setting up a slide item widget
    /// </summary>
    /// <param name="theScrollContainer">the game object that houses the slide bar, and the parent of what we are spawning</param>
    /// <param name="nNumberofElements">How many elements to spawn</param>
    /// <returns></returns>
    private SlideItems SetupSlideItems( Transform theScrollContainer, int nNumberofElements, string sBtn )
    {
        // Setup the prefab object
        ObderexUIListButton prefabEnemy = ResourceCache.Load( sRootDirectortFormElements + sBtn, typeof( ObderexUIListButton ) ) as ObderexUIListButton;

        // Setup slide parts
        SlideItems theSlideItems = new SlideItems()
        {
            theSlideBar = theScrollContainer,
            thePrefabButton = prefabEnemy,
            theForm = theCurrentForm.GetComponent<GuiItemContainer>(),
            nNumElements = nNumberofElements,
            eDirection = SlideItems.eSlideDirection.Vertical,
            fDistance = 0.1f,
        };

        // Return the setup object
        return theSlideItems;
    }
}
