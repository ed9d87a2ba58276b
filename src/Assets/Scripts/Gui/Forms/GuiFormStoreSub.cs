using System.Collections.Generic;
using UnityEngine;

public class GuiFormStoreSub : GuiFormController
{
    // Form name
    private const string sFormName = "Form_StoreSub";

    // Controls
    private const string sBackBtn = "BackBtn";
    private const string sItemName = "ItemName";
    private const string sItemDescription = "ItemDescription";
    private const string sTitle = "Title";
    private const string sScrollList = "ScrollList";
    private const string sItemBtn = "ItemBtn";
    private const string sItemList = "ItemsList";

    // Item Display
    private TextMesh theItemName;
    private TextMesh theItemDescription;
    private TextMesh theTitle;
    private MeshRenderer theTitleRenderer;

    private Transform theItemList;

    private List<Transform> theListofItemButtons;

    private StoreHandler.eStoreItem theType;

    private UISlideContainer theSlideContainerObject;
    private List<StoreHandler.StoreItem> theListOfItems;

    /// <summary>
    /// Constructor
    /// 
    /// Inputs: theManager - Reference to the GuiManager
    ///         theForm - Reference to the previous form
    /// </summary>
    public GuiFormStoreSub( GuiManager theManager, GuiFormController theForm, StoreHandler.eStoreItem theStoreType )
    {
        theGuiManager = theManager;
        theFormContainer = theForm.AccessFormContainer;
        theCurrentForm = theForm.AccessCurrentForm;

        // theType must be assigned before Setup, because Setup switches on it to pick the camera
        // move, title and items.
        theType = theStoreType;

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

        // Get all the pieces for the screen
        theItemName = GetGuiItem( sItemName ).GetComponent<TextMesh>();
        theItemDescription = GetGuiItem( sItemDescription ).GetComponent<TextMesh>();
        theTitleRenderer = GetGuiItem( sTitle ).GetComponent<MeshRenderer>();

        // Create a list of all the buttons
        theItemList = GetGuiItem( sItemList );
        theListofItemButtons = new List<Transform>();

        // Setup
        switch( theType )
        {
            // Body
            case StoreHandler.eStoreItem.Body:
                // Move the head to center
                DressUp.Evnt_ToOriginalPos();

                theTitleRenderer.material.mainTexture = LoadImage( theType );
                // The x scale is set per title image; types without a scale line keep the prefab's
                // scale.
                theTitleRenderer.transform.localScale = new Vector3( 3.45f, 1f, 1f );
                break;

            // Face
            case StoreHandler.eStoreItem.Face:
                // Move the head to center
                DressUp.Evnt_ToFace();

                theTitleRenderer.material.mainTexture = LoadImage( theType );
                break;

            // Hair
            case StoreHandler.eStoreItem.Hair:
                // Move the head to center
                DressUp.Evnt_ToFace();

                theTitleRenderer.material.mainTexture = LoadImage( theType );
                theTitleRenderer.transform.localScale = new Vector3( 3.22f, 1f, 1f );
                break;

            // Mustache Left
            case StoreHandler.eStoreItem.MustacheLeft:
                // Move the head to center
                DressUp.Evnt_ToFace();

                theTitleRenderer.material.mainTexture = LoadImage( theType );
                theTitleRenderer.transform.localScale = new Vector3( 5.36f, 1f, 1f );
                break;

            // Mustache Right
            case StoreHandler.eStoreItem.MustacheRight:
                // Move the head to center
                DressUp.Evnt_ToFace();

                theTitleRenderer.material.mainTexture = LoadImage( theType );
                break;

            // Teeth Lower
            case StoreHandler.eStoreItem.TeethLower:
                // Move the head to center
                DressUp.Evnt_ToFace();

                theTitleRenderer.material.mainTexture = LoadImage( theType );
                break;

            // Teeth Upper
            case StoreHandler.eStoreItem.TeethUpper:
                // Move the head to center
                DressUp.Evnt_ToFace();

                theTitleRenderer.material.mainTexture = LoadImage( theType );
                break;
        }

        // This needs theItemList and theListofItemButtons, so it must come after they are assigned
        // above.
        SetupTheListOfButtons();

        // Name and description stay blank until an item is clicked.
        theItemName.text = string.Empty;
        theItemDescription.text = string.Empty;
    }

    /// <summary>
    /// Register for events
    /// </summary>
    protected override void SetupEvents()
    {
        base.SetupEvents();

        // GetListOfButtons answers the listener's request for list buttons while this form is
        // registered.
        GuiListener.Instance.evnt_ReturnListButtons += new GuiListener.GuiEventHandlerReturnListButtons( GetListOfButtons );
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
        // Removal works with a new delegate because delegates compare equal by target and method.
        // Unless ClearEvents runs, the listener keeps calling into this form.
        GuiListener.Instance.evnt_ReturnListButtons -= new GuiListener.GuiEventHandlerReturnListButtons( GetListOfButtons );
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

        switch( theObject.name )
        {
            // Item Bnt
            case ( sItemBtn + sCloned ):
                // Clicks on cloned slide buttons are accepted and do nothing here.
                break;

            // Back News
            case ( sBackBtn ):
                // The main store form takes over this form's container and current form.
                theGuiManager.GuiForm = new GuiFormStoreMain( theGuiManager, this );
                break;

            // Item load
            case ( "Item1" ):
            case ( "Item2" ):
            case ( "Item3" ):
            case ( "Item4" ):
            case ( "Item5" ):
            case ( "Item6" ):
            case ( "Item7" ):
            case ( "Item8" ):
            case ( "Item9" ):
                // The button's name is passed on so LoadItem can find its slot.
                LoadItem( theObject.name );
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
    /// This function sets the slider
    /// </summary>
    private void SetUpStoreSlideItems()
    {
        ClearScrolList();

        // The items are fetched again here so the slide list reflects the current store contents.
        theListOfItems = StoreHandler.Instance.SelectItems( theType );

        // Get the transform for the objects
        Transform theScrollContainer = GetGuiItem( sScrollList );

        // Sanity check
        if(( null != theScrollContainer ) &&
           ( null != theListOfItems ) )
        {
            // Items
            SlideItems theSlideItems = SetupSlideItems( theScrollContainer, theListOfItems.Count );

            // Slide Container
            theSlideContainerObject = new UISlideStoreList( theListOfItems, theSlideItems );

            // Resize the slider spot
            BoxCollider theSlider = theSlideContainerObject.GetController.GetComponent<BoxCollider>();
            // Widens the slider's hit area tenfold along x only, so a width of 0.5 becomes 5.0.
            theSlider.size = new Vector3( theSlider.size.x * 10.0f, theSlider.size.y, theSlider.size.z );
        }
    }

    /// <summary>
    /// Destroys the scroll list for the slider
    /// </summary>
    private void ClearScrolList()
    {
        // Get the transform for the objects
        Transform theScrollContainer = GetGuiItem( sScrollList );

        if( null != theScrollContainer )
        {
            // Destroy takes effect at the end of the frame, so childCount does not shrink while
            // this loop runs.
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
    private SlideItems SetupSlideItems( Transform theScrollContainer, int nNumberofElements )
    {
        // Setup the prefab object
        ObderexUIListButton prefab = ResourceCache.Load( sRootDirectortFormElements + sItemBtn, typeof( ObderexUIListButton ) ) as ObderexUIListButton;

        // Setup slide parts
        SlideItems theSlideItems = new SlideItems();
        theSlideItems.theSlideBar = theScrollContainer;
        theSlideItems.thePrefabButton = prefab;
        theSlideItems.theForm = theCurrentForm.GetComponent<GuiItemContainer>();
        theSlideItems.nNumElements = nNumberofElements;
        theSlideItems.eDirection = SlideItems.eSlideDirection.Horizontal;
        theSlideItems.fDistance = 0.2f;

        // Return the setup object
        return theSlideItems;
    }

    /// <summary>
    /// Returns the list of items
    /// </summary>
    /// <returns></returns>
    public List<ObderexUIListButton> GetListOfButtons()
    {
        // Return data
        if( theSlideContainerObject != null )
        {
            // Returns the slide container's buttons once the slide list has been built.
            return theSlideContainerObject.GetSlideItems;
        }

        // Before then a new empty list is returned, so callers never get null.
        return (new List<ObderexUIListButton>());
    }

    /// <summary>
    /// Setup the clicked item
    /// </summary>
    /// <param name="nIndex"></param>
    private void SetupClickedSlotItem( int nIndex )
    {
        theItemName.text = theListOfItems[ nIndex ].sName;
        // The description is wrapped with a width argument of 15.
        theItemDescription.text = Wordwrap.Wrap( theListOfItems[ nIndex ].sDescription, 15 );

        // Setup the item
        SetParts( nIndex );

        // Record that we are in the store dressing up.
        DressUp.Evnt_DressUp();
    }

    /// <summary>
    /// This function sets up the part whether it be the head, body or attachment
    /// </summary>
    /// <param name="nIndex"></param>
    private void SetParts( int nIndex )
    {
        CharacterModel.CharacterStructure theStructure = CharacterModel.Instance.GetCharacterStructure();
        string sPart = string.Empty;

        // Load the item based on part name
        switch( theType )
        {
            // Body Outfit
            case ( StoreHandler.eStoreItem.Body ):
                sPart = "Body";

                // Change te head
                theStructure.theBodyStructureTexture[ "Head" ] = theListOfItems[ nIndex ].sModelMeshTextureName;
                break;

            // Face Outfit
            case ( StoreHandler.eStoreItem.Face ):
                sPart = "Head";
                break;

            // Hair
            case ( StoreHandler.eStoreItem.Hair ):
                sPart = "Hair";
                break;

            // Mustache Left
            case ( StoreHandler.eStoreItem.MustacheLeft ):
                sPart = "MoustacheLeft";

                // Setup the right side as well
                string sRightMesh = theListOfItems[ nIndex ].sModelMeshName;
                // The right-side mesh name comes from the left one by swapping the "_:_:L_" marker
                // for "_:_:R_", so "X_:_:L_1" becomes "X_:_:R_1". A name without the marker is
                // used for the right side unchanged, and both sides get the same texture.
                sRightMesh = sRightMesh.Replace( "_:_:L_", "_:_:R_" );
                theStructure.theBodyStructureMesh[ "MoustacheRight" ] = sRightMesh;
                theStructure.theBodyStructureTexture[ "MoustacheRight" ] = theListOfItems[ nIndex ].sModelMeshTextureName;

                break;

            // Mustache Right
            case ( StoreHandler.eStoreItem.MustacheRight ):
                sPart = "MoustacheRight";
                break;

            // Teeth Lower
            case ( StoreHandler.eStoreItem.TeethLower ):
                sPart = "TeethLower";
                break;

            // Teeth Upper
            case ( StoreHandler.eStoreItem.TeethUpper ):
                sPart = "TeethUpper";
                break;
        }

        // Set the mesh and texture in the character structure
        theStructure.theBodyStructureMesh[ sPart ] = theListOfItems[ nIndex ].sModelMeshName;
        theStructure.theBodyStructureTexture[ sPart ] = theListOfItems[ nIndex ].sModelMeshTextureName;
    }

    /// <summary>
    /// Sets up the list of buttons
    /// </summary>
    private void SetupTheListOfButtons()
    {
        theListOfItems = StoreHandler.Instance.SelectItems( theType );

        // Setup for up to 9 items
        for( int i = 0; i < theItemList.childCount; ++i )
        {
            theListofItemButtons.Add( theItemList.GetChild( i ) );
        }

        int j = 0;
        foreach( StoreHandler.StoreItem theItem in theListOfItems )
        {
            // Setup the button
              MeshRenderer theItemTexture = theListofItemButtons[ j ].FindChild( "ItemPreview" ).GetComponent<MeshRenderer>();
            // j pairs each item with the button at the same child position, so item order decides
            // which slot shows it.
            theItemTexture.material.mainTexture = theItem.LoadItemTexture();
            // Reset the tint to opaque white so a non-swatch preview shows its texture untinted.
            theItemTexture.material.SetColor( "_Color", new Color( 1f, 1f, 1f, 1f ) );

            // Set the color of the item
            if( theItem.sPreviewTexture == "Textures/Items/Outfit_Swatch" )
            {
                // Swatch names with no case below keep this white tint.
                Color theColor = Color.white;

                switch(theItem.sName)
                {
                    // Black
                    case( "Black" ):
                        theColor = Color.black;
                        break;

                    // Blue 
                    case( "Blue" ):
                        theColor = Color.blue;
                        break;
                        
                    // Green
                    case( "Green" ):
                        // Colour channels run from 0 to 1, so 0.3294118 is 84 of 255.
                        theColor = new Color( 0.007843138f, 0.3294118f, 0.1490196f, 1f );
                        break;
                    
                    // Pink
                    case( "Pink" ):
                        theColor = new Color( 1f, 0.3450981f, 0.6039216f, 1f );
                        break;
                        
                    // Red
                    case( "Red" ):
                        theColor = Color.red;
                        break;
                        
                    // Tan
                    case( "Tan" ):
                        theColor = new Color( 0.2117647f, 0.07058824f, 0.04705882f, 1f );
                        break;
                }

                Debug.Log( theColor );
                theItemTexture.material.SetColor( "_Color", theColor );
            }

            // Hide the selection section
            MeshRenderer theBG = theListofItemButtons[ j ].FindChild( "BG" ).GetComponent<MeshRenderer>();
            // The second material is the selection glow. Alpha 0 hides it until the button is
            // clicked.
            theBG.materials[ 1 ].SetColor( "_Color", new Color( 1f, 1f, 1f, 0f ) );

            ++j;
        }

        // Hide slots that have no data to display
        for( int k = j; k < theListofItemButtons.Count; ++k )
        {
            // Slots past the last item are deactivated along with all their children.
            theListofItemButtons[ k ].gameObject.SetActiveRecursively( false );
        }
    }
    
    /// <summary>
    /// Loads the item, sets it to the model
    /// </summary>
    /// <param name="sObjectName"></param>
    private void LoadItem( string sObjectName )
    {
        int nIndex = 0;
        
        // Hide all the selection glows
       for( int j = 0; j < theListofItemButtons.Count; ++j )
        {
            // Hide the selection section
            MeshRenderer theBG = theListofItemButtons[ j ].FindChild( "BG" ).GetComponent<MeshRenderer>();
            // Every glow is cleared before the matching one is lit. This order leaves only the
            // clicked button highlighted.
            theBG.materials[ 1 ].SetColor( "_Color", new Color( 1f, 1f, 1f, 0f ) );
        }
        
        // Loop through and find and set the selection glow to full bright
        for( int i = 0; i < theListofItemButtons.Count; ++i )
        {
            // Buttons are matched by GameObject name, and nIndex is the child position. Child
            // order under the item list must therefore match the order of items from SelectItems.
            if( theListofItemButtons[ i ].name == sObjectName )
            {
                // If no button name matches, nIndex stays 0 and the first item is shown.
                nIndex = i;
                
                // Set the selection glow to full bright
                MeshRenderer theBG = theListofItemButtons[ i ].FindChild( "BG" ).GetComponent<MeshRenderer>();
                theBG.materials[ 1 ].SetColor( "_Color", new Color( 1f, 1f, 1f, 1f ) );
            }
        }

        // Show the item's name and description, set it on the model
        SetupClickedSlotItem( nIndex );
    }

    /// <summary>
    /// This function sets the title image
    /// </summary>
    public Texture LoadImage( StoreHandler.eStoreItem theType )
    {
        string sPath = "Textures/Store/";

        switch( theType )
        {
            // Body
            case StoreHandler.eStoreItem.Body:
                sPath += "Title_Outfit";
                break;

            // Hair
            case StoreHandler.eStoreItem.Hair:
                sPath += "Title_Hair";
                break;

            // Mustache Left
            case StoreHandler.eStoreItem.MustacheLeft:
                sPath += "Title_Mustache";
                break;
        }

        // Only Body, Hair and MustacheLeft append a file name. Every other type leaves the path at
        // the folder prefix.
        return (Texture)Resources.Load( sPath, typeof( Texture ) );
    }
}
