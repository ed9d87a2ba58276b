/*
 * Forwards button down, up and exit messages for a GameObject to GuiListener.Instance, but only
 * once one second has passed since Start. Objects carrying an ObderexUIListButton pass their
 * AccessIndexInList, and any other object passes -1. Until the coroutine sets bDelay, every
 * message is dropped and CanClick returns false.
 */
using UnityEngine;
using System.Collections;

public class GuiItemContainer : MonoBehaviour
{
	public Transform[] theGuiItems;
	/// <summary>
	/// Stays false until the coroutine started in Start finishes, and gates all three message
	/// handlers.
	/// </summary>
	private bool bDelay;

	// Use this for initialization
	void Start ()
	{
		WaitForTime(1.0f);
	}

	public bool CanClick()
	{
		return bDelay;
	}

	public virtual void RecievedDownStateMessage(GameObject theObject)
	{
		Debug.Log("button pressed");
		// When bDelay is false neither branch runs, so the press is silently ignored.
		if(theObject.GetComponent<ObderexUIListButton>() && bDelay)
		{
			Debug.Log("UIBUtton");
			GuiListener.Instance.ButtonDown( theObject, theObject.GetComponent<ObderexUIListButton>().AccessIndexInList );
		}
		else if(bDelay)
		{
			Debug.Log("Delay");
			GuiListener.Instance.ButtonDown( theObject , -1);
		}

	}

	public virtual void RecievedUpStateMessage(GameObject theObject)
	{
		if(theObject.GetComponent<ObderexUIListButton>() && bDelay)
		{
			GuiListener.Instance.ButtonUp( theObject, theObject.GetComponent<ObderexUIListButton>().AccessIndexInList ); 
		}
		else if(bDelay)
		{
			GuiListener.Instance.ButtonUp( theObject, -1); 
		}
	}

	public virtual void RecievedExitStateMessage(GameObject theObject)
	{
		if(theObject.GetComponent<ObderexUIListButton>() && bDelay)
		{
			GuiListener.Instance.ButtonExit( theObject, theObject.GetComponent<ObderexUIListButton>().AccessIndexInList ); 
		}
		else if(bDelay)
		{
			GuiListener.Instance.ButtonExit( theObject, -1); 
		}
	}

	void WaitForTime(float fTime)
	{
		StartCoroutine(IEWaitForTime(fTime));
	}

	IEnumerator IEWaitForTime(float fTime)
	{
		yield return new WaitForSeconds(fTime);
		bDelay = true;
	}

}
