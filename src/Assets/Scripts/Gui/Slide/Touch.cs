/*
 * Drags this object along one local axis while exactly NumberOfInputsToAccept touches are down,
 * moving it by each frame's touch delta converted to world units. It can clamp the position and
 * keep gliding after release with decaying momentum. Only the first touch's position is used.
 */
using UnityEngine;

public class Touch : MonoBehaviour
{
	public enum eTranslate
	{
		X,
		Y
	}

	public int			NumberOfInputsToAccept	= 1;
	public Camera		RayCamera;
	public eTranslate	Translate				= eTranslate.X;
	public bool			Bound					= false;
	public Vector3		BoundPosMin;
	public Vector3		BoundPosMax;
	public bool			AttachToTransform		= true;
	public bool			Momentum				= false;
	public float		MomentumAmount			= 0.95f;

	private bool		bDragging				= false;
	private Vector2		vLastTouch;
	private float		fVelocity				= 0.0f;

	void Update()
	{
		if ( Input.touchCount == NumberOfInputsToAccept )
		{
			Vector2 vTouch = Input.GetTouch( 0 ).position;
			if ( bDragging )
			{
				float fPixels = ( eTranslate.X == Translate ) ? vTouch.x - vLastTouch.x : vTouch.y - vLastTouch.y;
				// An orthographic camera shows 2 × orthographicSize world units over the screen
				// height. Example: size 5 and height 1000 give 0.01 units per pixel, so a 30 px
				// drag moves 0.3. The same factor is used for the X axis.
				fVelocity = fPixels * 2.0f * RayCamera.orthographicSize / Screen.height;
			}
			else
			{
				// The first frame of a touch only decides whether a drag starts and does not move.
				// With AttachToTransform false, any touch starts one.
				bDragging = !AttachToTransform || IsTouched( vTouch );
				fVelocity = 0.0f;
			}
			vLastTouch = vTouch;
		}
		else
		{
			bDragging = false;
			// Without touch, momentum multiplies the last speed each frame. Example: 0.95 leaves
			// about 0.6 of it after 10 frames; without momentum, movement stops at once.
			fVelocity = Momentum ? fVelocity * MomentumAmount : 0.0f;
		}

		if ( 0.0f != fVelocity )
		{
			Move( fVelocity );
		}
	}

	private void Move( float fDelta )
	{
		Vector3 vPos = transform.localPosition;
		if ( eTranslate.X == Translate )
		{
			vPos.x = Bound ? Mathf.Clamp( vPos.x + fDelta, BoundPosMin.x, BoundPosMax.x ) : vPos.x + fDelta;
		}
		else
		{
			vPos.y = Bound ? Mathf.Clamp( vPos.y + fDelta, BoundPosMin.y, BoundPosMax.y ) : vPos.y + fDelta;
		}
		transform.localPosition = vPos;
	}

	private bool IsTouched( Vector2 vTouch )
	{
		// Projects the collider's bounds corners to screen space and tests the touch against that
		// rectangle, so the object needs a Collider.
		Bounds theBounds = GetComponent<Collider>().bounds;
		Vector3 vMin = RayCamera.WorldToScreenPoint( theBounds.center - theBounds.extents );
		Vector3 vMax = RayCamera.WorldToScreenPoint( theBounds.center + theBounds.extents );
		return new Rect( vMin.x, vMin.y, vMax.x - vMin.x, vMax.y - vMin.y ).Contains( vTouch );
	}
}
