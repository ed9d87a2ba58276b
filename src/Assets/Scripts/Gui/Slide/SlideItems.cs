/*
 * Bundles the settings a slide container is built from; the constructor defaults to no elements,
 * spacing 1 and horizontal direction.
 */
using UnityEngine;

public class SlideItems 
{
	public enum eSlideDirection
	{
		Horizontal =0,
		Vertical = 1
	};
	public Transform theSlideBar;
	public ObderexUIListButton	thePrefabButton;	
	public GuiItemContainer theForm;
	public int			nNumElements;
	public float 		fDistance;
	public eSlideDirection	eDirection;
	
	public SlideItems()
	{
		nNumElements = 0;
		fDistance  =1.0f;
		eDirection = eSlideDirection.Horizontal;
	}
}
