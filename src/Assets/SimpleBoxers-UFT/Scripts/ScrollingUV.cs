using UnityEngine;

/// <summary>
/// Scrolling UV.
/// </summary>
public class ScrollingUV : MonoBehaviour 
{
	public enum eScrollingDirection
	{
		Up,
		Down,
		Left,
		Right,
		UpRight
	}
	public eScrollingDirection eScrollingDir;
	public float fOffsetJump = 0.01f;
	private MeshRenderer theRenderer;
	
	void Start () 
	{
		theRenderer = this.gameObject.GetComponent<MeshRenderer>();
	}
	
	/// <summary>
	/// The step runs per physics tick, so speed follows the fixed timestep. At the default 50 Hz,
	/// 0.01 per step gives 0.5 UV units per second.
	/// </summary>
	void FixedUpdate () 
	{
		Vector2 tempOffset = theRenderer.material.mainTextureOffset;
		switch(eScrollingDir)
		{
			case eScrollingDirection.Down:
				tempOffset.y -= this.fOffsetJump;
				break;
				
			case eScrollingDirection.Up:
				tempOffset.y += this.fOffsetJump;
				break;
				
			case eScrollingDirection.Left:
				tempOffset.x -= this.fOffsetJump;
				break;
				
			case eScrollingDirection.Right:
				tempOffset.x += this.fOffsetJump;
				break;

			case eScrollingDirection.UpRight:
				tempOffset.x -= this.fOffsetJump;
				tempOffset.y -= this.fOffsetJump;
				break;
		}
		
		// Both axes are zeroed once either reaches 10. At 0.01 per step that takes 1000 steps,
		// about 20 seconds at 50 Hz.
		if(Mathf.Abs(tempOffset.x) >= 10 || Mathf.Abs(tempOffset.y) >= 10) {
			// we restart the UV back to 0 in order to avoid loss of accuracy since the small 
			// increments on huge number that the UV can become after a few seconds or day, depend on jump increments.
			tempOffset.x = 0;
			tempOffset.y = 0;
		}
		
		theRenderer.material.SetTextureOffset("_MainTex", tempOffset);
	}
}
