/*
 * A clickable GUI button that reacts to the mouse only while BttnController's current list
 * contains it. It shows the child named after its state and forwards down, up and exit to the form
 * it belongs to.
 */
using UnityEngine;

public class ObderexUIButton : MonoBehaviour
{
	public enum eState
	{
		Normal,
		Pressed
	}

	public GuiItemContainer theForm;

	public void SetState( eState theState )
	{
		// The child named "Normal" or "Pressed" that matches the new state is activated and the
		// other deactivated; a missing child is skipped.
		foreach ( eState theChildState in System.Enum.GetValues( typeof( eState ) ) )
		{
			Transform theChild = transform.FindChild( theChildState.ToString() );
			if ( null != theChild )
			{
				theChild.gameObject.SetActiveRecursively( theChildState == theState );
			}
		}
	}

	private GuiItemContainer Form
	{
		get
		{
			// Walks up the parents until one has a GuiItemContainer and caches it. A form already
			// set skips the walk; if no parent has one, Form is null.
			for ( Transform theParent = transform.parent; null == theForm && null != theParent; theParent = theParent.parent )
			{
				theForm = theParent.GetComponent<GuiItemContainer>();
			}
			return theForm;
		}
	}

	void OnMouseDown()
	{
		if ( !BttnController.Instance.Buttons.Contains( this ) ) return;
		SetState( eState.Pressed );
		Form.RecievedDownStateMessage( gameObject );
	}

	void OnMouseUpAsButton()
	{
		if ( !BttnController.Instance.Buttons.Contains( this ) ) return;
		SetState( eState.Normal );
		Form.RecievedUpStateMessage( gameObject );
	}

	void OnMouseExit()
	{
		if ( !BttnController.Instance.Buttons.Contains( this ) ) return;
		SetState( eState.Normal );
		Form.RecievedExitStateMessage( gameObject );
	}
}
