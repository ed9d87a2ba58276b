/*
 * Builds the GUI for one level manager. It instantiates the GUI camera prefab, adds a
 * FormContainer child carrying a Gui component, and opens the start-screen form in it. Each frame
 * Game.Update calls Update, which runs the current form and then every extra form. SwitchForm
 * replaces the current form, and a stack of forms saved during pause lets BackFromLastForm return
 * to them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiManager
{
    #region PRIVATE_VARIABLES
    private GuiFormController theGuiState = null;
    private List<GuiFormController> theExtraGuiStates;
    /// <summary>
    /// The LastGUIStateFromPause setter pushes onto this stack instead of replacing a value, and
    /// BackFromLastForm pops it.
    /// </summary>
    private Stack<GuiFormController> theLastGuiStateFromPause;
    private Game theGameManager = null;
    private Camera theGuiCamera;
    private GuiListener theEvents;
    #endregion

    #region Getters And Setters
    public GuiFormController GuiForm
    {
        get { return theGuiState; }
        set { theGuiState = value; }
    }

    public List<GuiFormController> GuiMultipleForm
    {
        get { return theExtraGuiStates; }
        set { theExtraGuiStates = value; }
    }

    public GuiFormController LastGUIStateFromPause
    {
        set { theLastGuiStateFromPause.Push(value); }
    }

    public Camera GetGUICamera
    {
        get { return theGuiCamera; }
        set { theGuiCamera = value; }
    }
    #endregion

    public GuiManager(Game theGameManager)
    {
        theExtraGuiStates = new List<GuiFormController>();
        theGuiState = null;
        // Clears the listener before the new forms are created.
        GuiListener.Instance.BaseCleanup();

        this.theGameManager = theGameManager;
        theLastGuiStateFromPause = new Stack<GuiFormController>();

        // Setup can build a new GuiManager without a scene load, so the earlier camera is removed
        // to keep just one. The new camera is only renamed after this Find, so it is never the one
        // found.
        GameObject previousGui = GameObject.Find("GuiManager");
        if (null != previousGui)
        {
            GameObject.Destroy(previousGui);
        }

        theGuiCamera = (Camera)GameObject.Instantiate(Resources.Load("Prefabs/Gui", typeof(Camera)), new Vector3(5000.0f, 5000.0f, 5000.0f), Quaternion.identity);
        theGuiCamera.name = "GuiManager";

        GameObject FormContainerObject = new GameObject();
        FormContainerObject.transform.position = Vector3.zero;
        FormContainerObject.transform.parent = theGuiCamera.transform;
        FormContainerObject.name = "FormContainer";
        FormContainerObject.AddComponent<Gui>();

        theGuiState = new GuiFormStartScreen(FormContainerObject.transform, this);
    }

    public void BackFromLastForm()
    {
        // With nothing saved, the current form is kept.
        if (theLastGuiStateFromPause.Count == 0)
        {
            theLastGuiStateFromPause = new Stack<GuiFormController>();
        }
        else
        {
            theGuiState = theLastGuiStateFromPause.Pop();
        }
    }

    public Game GameManager
    {
        get { return theGameManager; }
        set { theGameManager = value; }
    }

    public void SwitchForm(GuiFormController theNextGuiForm)
    {
        theGuiState = theNextGuiForm;
    }

    public void Update()
    {
        // The current form must be non-null here; extra forms run after it in list order.
        theGuiState.Update();
        for (int i = 0; i < theExtraGuiStates.Count; ++i )
        {
            theExtraGuiStates[i].Update();
        }
    }
}
