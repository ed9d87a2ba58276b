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
			for ( Transform theParent = transform.parent; null == theForm && null != theParent; theParent = theParent.parent )
			{
				theForm = theParent.GetComponent<GuiItemContainer>();
			}
			return theForm;
		}
	}

	void OnMouseDown()
	{
		SetState( eState.Pressed );
		Form.RecievedDownStateMessage( gameObject );
	}

	void OnMouseUpAsButton()
	{
		SetState( eState.Normal );
		Form.RecievedUpStateMessage( gameObject );
	}

	void OnMouseExit()
	{
		SetState( eState.Normal );
		Form.RecievedExitStateMessage( gameObject );
	}
}
