/*
 * A button that keeps its own position within a list.
 */
using UnityEngine;

public class ObderexUIListButton : ObderexUIButton 
{
	public int nIndexInList;
	
	public		int AccessIndexInList
	{
		get {return nIndexInList;}
		set {nIndexInList = value;}
	}
}
