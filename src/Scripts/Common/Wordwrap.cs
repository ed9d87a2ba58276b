/*
 * Breaks text into lines by inserting a newline after the last space once a line exceeds the
 * limit; existing newlines restart the count.
 */
using UnityEngine;
using System;

public class Wordwrap {
	#region Functions
	/// <summary>
	/// Wrap plain text
	/// </summary>
	/// <param name="inString">String to wrap</param>
	/// <param name="inMaxLength">Max characters per line</param>
	/// <returns>wrapped string</returns>
	public static string Wrap(string inString, int inMaxLength) {
		if (inString == null)
			return string.Empty;
		
		string aModifiedString = inString;
		int aWhiteSpacePos = -1;
		int aCharCount = 0;
		
		for (int i = 0; i < aModifiedString.Length; i++) {
			if (aModifiedString[i] == ' ') {
				aWhiteSpacePos = i;
			}
			else if (aModifiedString[i] == '\n') {
				aCharCount = 0;
				aWhiteSpacePos = -1;
			}
			
			aCharCount++;
			
			// A word running past the limit with no earlier space on its line stays unbroken.
			if (aCharCount > inMaxLength && aWhiteSpacePos >= 0) {
				aModifiedString = aModifiedString.Insert(aWhiteSpacePos + 1, "\n");
				// The loop next reads the inserted newline, resetting the count: "ab cd" with
				// limit 3 becomes "ab \ncd".
				i = aWhiteSpacePos;
				aWhiteSpacePos = -1;
				aCharCount = 0;
			}
		}
		return aModifiedString;
	}
	#endregion
}
