/*
 * Opens the on-screen keyboard, then a coroutine run on Game.Instance mirrors its text into the
 * child TextMesh "txt" until the keyboard reports done, and hands the final text to the callback.
 */
using UnityEngine;
using System.Collections;
public class InputForm
{
	//Open a keyboard for input
	public static void InputText(GameObject theGameObject, string sEnterText,InputHandlerOneString theCallback)
	{
		TouchScreenKeyboard theKeyboard = TouchScreenKeyboard.Open(sEnterText);
		
		TextMesh theText = theGameObject.transform.FindChild("txt").GetComponent<TextMesh>();
		// Without that TextMesh no coroutine starts, so the callback never fires.
		if (theText)
		{
			theText.text = string.Empty;
			Game.Instance.StartCoroutine(InputtingText(theKeyboard,theText,theCallback));
		}
	}
	
	static IEnumerator InputtingText(TouchScreenKeyboard theKeyboard, TextMesh theText, InputHandlerOneString theCallback)
	{
		theText.text = string.Empty;
		while (theKeyboard.done == false)
		{
			// Show only last 17 text
			string sNewDisplay = string.Empty;
			if (theKeyboard.text.Length > 17)
			{
				// Keeps the last 17 characters; a 20-character entry shows indices 3 to 19.
				for (int i=theKeyboard.text.Length-17; i < theKeyboard.text.Length; i++)
				{
					sNewDisplay += theKeyboard.text[i];
				}
				theText.text = sNewDisplay;
			}
			else
				theText.text = theKeyboard.text;
			
			yield return new WaitForSeconds(0.0001f);
		}
		
		//Once done
		theCallback(theKeyboard.text);
	}
	
	public delegate void InputHandlerOneString(string sInput);
}
