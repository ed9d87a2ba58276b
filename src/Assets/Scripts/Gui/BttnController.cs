/*
 * Keeps the list of buttons that ObderexUIButton checks before reacting, so a button ignores the
 * mouse until a collection includes it. Init must run before Instance is used, since Instance is
 * null until then. A collection can run at once or after a delay, and the list stays empty during
 * that delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BttnController : MonoBehaviour
{
	private static BttnController theInstance = null;
	private List<ObderexUIButton> theButtons = new List<ObderexUIButton>();

	public static BttnController Instance
	{
		get { return theInstance; }
	}

	public List<ObderexUIButton> Buttons
	{
		get { return theButtons; }
	}

	public static void Init()
	{
		theInstance = new GameObject( "BttnController" ).AddComponent<BttnController>();
	}

	public void DoDelayedKickOffButtonCollection( float fDelay )
	{
		// Stopping by name works only because the coroutine is started by name; clearing first
		// keeps every button inert until the delayed collection runs.
		StopCoroutine( "IEKickOffButtonCollection" );
		theButtons.Clear();
		StartCoroutine( "IEKickOffButtonCollection", fDelay );
	}

	private IEnumerator IEKickOffButtonCollection( float fDelay )
	{
		yield return new WaitForSeconds( fDelay );
		KickOffButtonCollection();
	}

	public void KickOffButtonCollection()
	{
		theButtons.Clear();
		// Every button of the open forms, those still hidden by their form's opening included.
		foreach ( GuiItemContainer theForm in FindObjectsOfType( typeof( GuiItemContainer ) ) )
		{
			theButtons.AddRange( theForm.gameObject.GetComponentsInChildren<ObderexUIButton>( true ) );
		}
	}

	/// <summary>
	/// Rebuilds the list by the same full search as KickOffButtonCollection.
	/// </summary>
	public void RecollectAllBttnObjectsWithCache()
	{
		KickOffButtonCollection();
	}

	public static void CollectBttnObjectsInGameObject( GameObject theObject )
	{
		// Replaces the list with this object's active buttons only, since inactive children are
		// not included here.
		theInstance.theButtons = new List<ObderexUIButton>( theObject.GetComponentsInChildren<ObderexUIButton>() );
	}
}
