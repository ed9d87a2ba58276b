/*
 * Builds a slide list of store buttons titled with each item's wrapped name, using collider resize
 * factor 1.5 instead of 1.0.
 */
using UnityEngine;
using System.Collections.Generic;


public class UISlideStoreList : UISlideContainer
{
	public UISlideStoreList(List<StoreHandler.StoreItem> theStoreItems , SlideItems theSlideItems) : base(theSlideItems)
	{
		// theStoreItems needs at least nNumElements entries.
		for(int i = 0 ; i < theSlideItems.nNumElements; i++)
		{
			if(theSlideButtons[i].transform.FindChild("txt_Title"))
			{
				TextMesh theTxt = theSlideButtons[i].transform.FindChild("txt_Title").GetComponent<TextMesh>();
				theTxt.text = Wordwrap.Wrap(theStoreItems[i].sName , 10);	
			}
		}
		TouchColliderResize(1.5f);
	}
	
	

}
