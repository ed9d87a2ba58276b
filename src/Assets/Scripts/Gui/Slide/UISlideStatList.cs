/*
 * Builds a slide list whose buttons each show one stat string, then moves the controller 25 units
 * down and unsets its Touch AttachToTransform.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISlideStatList : UISlideContainer
{
	public UISlideStatList(List<string> sStats, SlideItems theSlideItems) : base(theSlideItems)
	{
		// sStats needs at least nNumElements entries; buttons lacking txt_Stat are skipped.
		for(int i = 0 ; i < theSlideItems.nNumElements; i++)
		{
			if(theSlideButtons[i].transform.FindChild("txt_Stat"))
			{
				TextMesh theTxt = theSlideButtons[i].transform.FindChild("txt_Stat").GetComponent<TextMesh>();
				theTxt.text = sStats[i];	
			}
		}
		
		theController.transform.localPosition = new Vector3(0, -25 , 0);
		theController.GetComponent<Touch>().AttachToTransform = false;
		TouchColliderResize(1.0f);
	}
	
}
