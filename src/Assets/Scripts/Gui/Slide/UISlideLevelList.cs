/*
 * Builds a slide list of level buttons, writing each level's name through Wordwrap.Wrap into that
 * button's txt_Title text.
 */
using UnityEngine;
using System.Collections.Generic;


public class UISlideLevelList : UISlideContainer
{
	public UISlideLevelList(List<LevelInfo.Level> theLevels , SlideItems theSlideItems) : base(theSlideItems)
	{
		// theLevels needs at least nNumElements entries; buttons with no txt_Title child are
		// skipped.
		for(int i = 0 ; i < theSlideItems.nNumElements; i++)
		{
			if(theSlideButtons[i].transform.FindChild("txt_Title"))
			{
				TextMesh theTxt = theSlideButtons[i].transform.FindChild("txt_Title").GetComponent<TextMesh>();
				theTxt.text = Wordwrap.Wrap(theLevels[i].sName , 10);	
			}
		}
		TouchColliderResize(1.0f);
	}
	
	

}
