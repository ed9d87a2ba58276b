/*
 * Slides a GUI element down by its collider height and back, carrying with it the list buttons
 * that come before theButton. Start normalises the step settings, records the size and start
 * position, and collects those buttons from GuiListener. A down-state message starts a repeating
 * Moving call every TimeStep seconds. A down run stops after travelling the collider height and
 * flips Direction to Up, and the next message moves it back and hides the meshes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This will be attached to a button on the GUI.
/// </summary>
public class Move : GuiItemContainer
{
	//Move from numbers to total size
	private Vector2 vSize;
	private Vector2 vStartPosition;
	/// <summary>
	/// Set while a repeating Moving call is active, so further down messages do nothing until the
	/// run ends.
	/// </summary>
	private bool    bHitOnce;

	public float TimeStep = 1;
	private float MovementDiff = 0.1f;

	//List of buttons
	public ObderexUIListButton            theButton;
	private List<ObderexUIListButton>     theListofButtons;
	private List<ObderexUIListButton>     theButtonsToMove;

	public enum eDirection
	{
		Up,
		Down,
		Left,
		Right
	}

	public eDirection Direction = eDirection.Down;

	public void Start()
	{
		//Make positive so that it can be set intuitively in editor
		TimeStep = Mathf.Abs(TimeStep);
		MovementDiff = Mathf.Abs(MovementDiff);

		// A zero MovementDiff would never reach the target, so the repeat would never stop. Zero
		// values fall back to 1.
		if (0 == TimeStep)
		{
			TimeStep = 1f;
		}
		if (0 == MovementDiff)
		{
			MovementDiff = 1f;
		}



		// The travel distance is the BoxCollider's y size, and the start point is the local
		// position.
		vSize = new Vector2(transform.GetComponent<BoxCollider>().size.x, transform.GetComponent<BoxCollider>().size.y);
		vStartPosition = new Vector2(transform.localPosition.x, transform.localPosition.y);

		//Build up the list of buttons
		theListofButtons = GuiListener.Instance.GetListButtons();
		ObderexUIListButton theLastButton = null;

		theButtonsToMove = new List<ObderexUIListButton>();

		//Find the last button no reverse iteration available
		foreach (ObderexUIListButton theButtonInList in theListofButtons)
		{
			//Once the button is found or one already found.
			if (theButtonInList == theButton || null != theLastButton)
			{
				theLastButton = theButtonInList;

			}

			if (null == theLastButton)
			{
				theButtonsToMove.Add(theButtonInList);
			}
		}

		//Turn off the meshes
		ToggleMeshes(false);
	}

	private void ToggleMeshes(bool bOn)
	{
		PxUtil.RecursiveSetChildComponentsTo<MeshRenderer>( transform, bOn);
	}

	public override void RecievedDownStateMessage(GameObject theObject)
	{
		if (!bHitOnce)
		{
			bHitOnce = true;
			// Moving is invoked by its name as a string, so renaming that method breaks the
			// repeat.
			InvokeRepeating("Moving", 0.0f, TimeStep);

			//Only toggle stuff on down movement
			if (Direction == eDirection.Down)
			{
				ToggleMeshes(true);
			}
			else
			{

			}
		}
	}

	private void Moving()
	{
		switch (Direction)
		{
			case eDirection.Down:

				// The test runs before each step, so the last step can go up to one MovementDiff
				// past start minus size. For example, start 0, size 1 and step 0.1 need about ten
				// calls.
				if (transform.localPosition.y > (vStartPosition.y - vSize.y))
				{
					Vector3 vPosition = transform.localPosition;
					vPosition.y = vPosition.y - MovementDiff;
					transform.localPosition = vPosition;

					foreach (ObderexUIListButton theButtonInList in theButtonsToMove)
					{
						Vector3 vButtonPosition = theButtonInList.transform.localPosition;
						vButtonPosition.y = vButtonPosition.y - MovementDiff;
						theButtonInList.transform.localPosition = vButtonPosition;
					}
				}
				else
				{
					bHitOnce = false;
					Direction = eDirection.Up;
					CancelInvoke("Moving");
				}
				break;
			case eDirection.Up:
				if (transform.localPosition.y < vStartPosition.y)
				{
					Vector3 vPosition = transform.localPosition;
					vPosition.y = vPosition.y + MovementDiff;
					transform.localPosition = vPosition;

					foreach (ObderexUIListButton theButtonInList in theButtonsToMove)
					{
						Vector3 vButtonPosition = theButtonInList.transform.localPosition;
						vButtonPosition.y = vButtonPosition.y + MovementDiff;
						theButtonInList.transform.localPosition = vButtonPosition;
					}
				}
				else
				{
					// Snaps y back to the start, since the upward steps can overshoot it.
					transform.localPosition = new Vector3(transform.localPosition.x, vStartPosition.y, transform.localPosition.z);
					bHitOnce = false;
					Direction = eDirection.Down;
					CancelInvoke("Moving");

					ToggleMeshes(false);
				}
				break;

			default:
				break;
		}
	}
}
