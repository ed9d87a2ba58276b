/*
 * Fills each slide button with one AI boxer's data: name text, versus picture, rank icon and rank
 * title, each only if the button has the matching child object. Boxers are read by the same index
 * as the buttons, so the list needs at least nNumElements entries. SetLockedSlideItems later dims
 * the pictures of buttons that are not yet reachable.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISlideEnemyList : UISlideContainer
{
	public UISlideEnemyList(List<Championship.AIBoxer> theEnemys, SlideItems theSlideItems) : base(theSlideItems)
	{
		for(int i = 0 ; i < theSlideItems.nNumElements; i++)
		{
			if(theSlideButtons[i].transform.FindChild("txt_Title"))
			{				
				TextMesh theTxt = theSlideButtons[i].transform.FindChild("txt_Title").GetComponent<TextMesh>();
				// Name is passed to Wordwrap with a width of 10.
				theTxt.text = Wordwrap.Wrap(theEnemys[i].sName , 10);	
			}
			
			if(theSlideButtons[i].transform.FindChild("Picture"))
			{
				 MeshRenderer thePicturePlane  = theSlideButtons[i].transform.FindChild("Picture").GetComponent<MeshRenderer>();
				thePicturePlane.material.mainTexture = Championship.Instance.LoadCharacterVersusPicture(theEnemys[i].eOpponentType);
				thePicturePlane.material.color = new Color(1 , 1 , 1 , 1);
				
				// Shadow opponents reuse a picture mirrored on x and tinted with the shadow
				// colour.
				if(theEnemys[i].eOpponentType == eOpponent.Shadow)
				{
					Vector3 flip = thePicturePlane.transform.localScale;
					flip.x = -flip.x;
					thePicturePlane.transform.localScale = flip;		
					thePicturePlane.material.color = Shadow.ColorShadow;			
				}
			}
			
			if(theSlideButtons[i].transform.FindChild("RankPicture"))
			{							
				MeshRenderer theRankPicturePlane  = theSlideButtons[i].transform.FindChild("RankPicture").GetComponent<MeshRenderer>();
				theRankPicturePlane.material.mainTexture = Stats.Instance.LoadChampionshipIcon(theEnemys[i].eRank);					
				theRankPicturePlane.material.color = new Color(1 , 1 , 1 , 1);
			}
			
			if(theSlideButtons[i].transform.FindChild("RankTitlePicture"))
			{							
				MeshRenderer theRankPicturePlane  = theSlideButtons[i].transform.FindChild("RankTitlePicture").GetComponent<MeshRenderer>();
				theRankPicturePlane.material.mainTexture = Stats.Instance.LoadChampionshipTitle(theEnemys[i].eRank);					
				theRankPicturePlane.material.color = new Color(1 , 1 , 1 , 1);
			}
			
		}
		TouchColliderResize(1.0f);
		// Drag keeps moving after release, keeping 0.98 of its speed each step.
		theTouchController.Momentum = true;
		theTouchController.MomentumAmount = 0.98f;
	}
	
	/// <summary>
	/// Pictures from nIndex on are set to half-transparent black, then nIndex itself is restored:
	/// with 5 items and nIndex 2, only items 3 and 4 stay dark. nIndex must be a valid index whose
	/// button has a Picture child.
	/// </summary>
	public void SetLockedSlideItems(int nIndex)
	{
		for(int i = nIndex ; i < theSlideButtons.Count; i++)
		{
			if(theSlideButtons[i].transform.FindChild("Picture"))
			{
				MeshRenderer thePicturePlane  = theSlideButtons[i].transform.FindChild("Picture").GetComponent<MeshRenderer>();
				thePicturePlane.material.color = new Color(0 , 0 , 0 , 0.5f);
			}		
		}
		
		MeshRenderer thePicturePlaneUnlocked  = theSlideButtons[nIndex].transform.FindChild("Picture").GetComponent<MeshRenderer>();
		thePicturePlaneUnlocked.material.color = new Color(1 , 1 , 1 , 1);
		// At the first entry while the player's rank is Local, the open picture gets the shadow
		// tint instead of white.
		if(nIndex == 0 && Stats.Instance.GetRank() == eRank.Local)
		{
			
			thePicturePlaneUnlocked.material.color = Shadow.ColorShadow;
		}

		
	}
	
	
	
}
