/*
 * Mirrors fight input onto six on-screen buttons and reports where they sit on screen. Start
 * registers the component as the static Instance and with GojiInput, which then passes a bit mask
 * to HandleClicks. GetButtonTransform maps each mask flag to one of the six assigned transforms
 * and is shared by HandleClicks and GetButtonBounds. ShowHidButtons finds the component by the
 * "Controls" tag if Start has not run, then shows or hides it as the settings say.
 */
using UnityEngine;

public class GuiButtonControls : MonoBehaviour {
	
	public Transform theLeftHighPunch;
	public Transform theLeftLowPunch;
	public Transform theLeftDodge;
	
	public Transform theRightHighPunch;
	public Transform theRightLowPunch;
	public Transform theRightDodge;
	
	Transform theControls;
	// Use this for initialization
	void Start () {
		theGuiBttnControls = this;
		GojiInput.Instance.theFightButtons = this;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Walks the InputMask values from the last down to index 1, so the first declared value is not
	/// visited; values with no mapped button are skipped. Each mapped button is set to Pressed when
	/// its bit is in theMask and to Normal otherwise, so buttons released since the last call are
	/// reset.
	/// </summary>
	public void HandleClicks(GojiInput.InputMask theMask){
		System.Array values = System.Enum.GetValues(typeof(GojiInput.InputMask));

		Transform theButtonTransform;
		GojiInput.InputMask theButton;

		for(int i = values.Length - 1 ; i >0 ; i--)
		{
            
		    theButton = (GojiInput.InputMask)values.GetValue(i);

			theButtonTransform = GetButtonTransform(theButton);

			if(theButtonTransform == null){
				continue;	
			}
			
			if(((int)theMask & (int)theButton) > 0){
				theButtonTransform.GetComponent<ObderexUIButton>().SetState(ObderexUIButton.eState.Pressed);
			}else{
				theButtonTransform.GetComponent<ObderexUIButton>().SetState(ObderexUIButton.eState.Normal);
			}
		}

	}
	
	/// <summary>
	/// Projects the first child's renderer bounds through the GUI camera and flips y, because
	/// screen points count from the bottom and the Rect counts from the top. E.g. corners at screen
	/// (100,200) and (300,260) on a 600 pixel tall screen give Rect(100, 340, 200, 60). A flag with
	/// no mapped button yields an empty rect.
	/// </summary>
	public Rect GetButtonBounds(GojiInput.InputMask thebutton){
		Transform theButton = GetButtonTransform(thebutton);
		if(theButton == null){
			return new Rect(0,0,0,0);
		}
		
		Vector3 center = theButton.GetChild(0).renderer.bounds.center;
		Vector3 extents = theButton.GetChild(0).renderer.bounds.extents;
				
		Vector3 theTrueExtents = new Vector3(extents.x, extents.y, 0);
		Vector3 leftPoint = center - theTrueExtents;
		Vector3 rightPoint = center + theTrueExtents;
		
		Camera guiCamera = Game.Instance.GetGuiManager.GetGUICamera;
		leftPoint = guiCamera.WorldToScreenPoint(leftPoint);
		rightPoint = guiCamera.WorldToScreenPoint(rightPoint);
		
		return new Rect(leftPoint.x, Screen.height - rightPoint.y, rightPoint.x - leftPoint.x, rightPoint.y - leftPoint.y);
	}
	
	Transform GetButtonTransform(GojiInput.InputMask theButton){
		
		switch(theButton){
			case GojiInput.InputMask.leftTrig:
				return theLeftHighPunch;
			
			case GojiInput.InputMask.leftBut:
				return theLeftLowPunch;

			case GojiInput.InputMask.leftDodge:
				return theLeftDodge;
			
			case GojiInput.InputMask.rightTrig:
				return theRightHighPunch;
			
			case GojiInput.InputMask.rightBut:
				return theRightLowPunch;
			
			case GojiInput.InputMask.rightDodge:
				return theRightDodge;
		}
		
		return null;
	}
	
	static GuiButtonControls theGuiBttnControls = null;
	public static GuiButtonControls Instance
	{
		get
		{
			return theGuiBttnControls;
		}
	}
	
	
	public static void ShowHidButtons()
	{		
		if (null == theGuiBttnControls)
		{
			GameObject theControlsGO = GameObject.FindGameObjectWithTag("Controls");
			theGuiBttnControls = theControlsGO.GetComponent<GuiButtonControls>();
		}
		
		theGuiBttnControls.gameObject.SetActiveRecursively( Settings.Instance.GetDisplayControls );
		
		Debug.Break();
		
	}
}
