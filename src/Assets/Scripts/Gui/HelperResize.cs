/*
 * Static layout helpers: one rescales a transform to match a texture's aspect ratio, and the other
 * cuts a string to a length and adds line breaks. The resize divides both texture sides by a
 * divider built from the larger side's digit count, then multiplies the results into the
 * transform's current scale.
 */
using System.Collections.Generic;
using UnityEngine;

public class HelperResize
{
    public static void ResizeTransformForTexture(Transform theCanvas, Texture2D theTexture)
    {
        int nWidth = theTexture.width;
        int nHeight = theTexture.height;

        float fScaleX = theCanvas.localScale.x;
        float fScaleY = theCanvas.localScale.y;

        int nDivider = 1;

        nWidth = Mathf.Abs(nWidth);
        nHeight = Mathf.Abs(nHeight);

        if (nWidth > nHeight)
        {
            int nModSize = nWidth.ToString().Length;

            int nModNumber = GenerateModNumber(nModSize);
            
            // Example: a 300x150 texture gives 3 digits, so the mod number is 100, doubled to 200
            // and then 400; fX = 300/400*sx = 0.75sx and fY = 0.375sy, and after the 2.5 factor
            // the scale is 1.875sx and 0.9375sy.
            nDivider = GenerateDivider(nModNumber, nWidth);

            float fX = (float) nWidth / nDivider * fScaleX;

            float fY = (float) nHeight / nDivider * fScaleY;

            // Only the wider-than-tall branch applies the extra 2.5 factor; the tall or square
            // branch below does not.
            theCanvas.localScale = new Vector3(2.5f*fX, 2.5f*fY, 1);
        }
        else
        {
            int nModSize = nHeight.ToString().Length;

            int nModNumber = GenerateModNumber(nModSize);

            nDivider = GenerateDivider(nModNumber, nHeight);

            float fX = (float) nWidth/ nDivider * fScaleX;
            float fY = (float) nHeight / nDivider * fScaleY;

            theCanvas.localScale = new Vector3(fX, fY, 1);
        }
    }

    private static int GenerateModNumber(int nSize)
    {
        string sFirstMod = "1";

        sFirstMod = sFirstMod.PadRight(nSize , '0');

        return int.Parse(sFirstMod);
    }

    private static int GenerateDivider(int nModNumber, int nNumber)
    {
        int nResult = nModNumber;

        // Doubles the power of ten until it reaches or passes nNumber; because the start never
        // exceeds nNumber, the result is at least nNumber and below 2*nNumber.
        for (; nNumber > nResult; nResult += nResult) ;
     
        return nResult;
    }

    public static string TruncateAndInsertNewLine(string sStringToBeModified, int nAmountofChar, int nDivideBreaks)
    {
        nAmountofChar = Mathf.Abs(nAmountofChar);
        nDivideBreaks = Mathf.Abs(nDivideBreaks);

        if(sStringToBeModified.Length >= nAmountofChar)
        {
            sStringToBeModified = sStringToBeModified.Remove(nAmountofChar);
        }
        
        // Gives one break per full block of nDivideBreaks characters, for example 25 characters
        // with blocks of 10 gives 2 breaks.
        int nBreaks = sStringToBeModified.Length/nDivideBreaks;

        List<int> SpaceList = new List<int>();

        for (int i = 0; i < sStringToBeModified.Length; i++)
        {
            if (sStringToBeModified[i] == ' ')
            {
                SpaceList.Add(i);
            }
        }

        if (SpaceList.Count > 0)
        {
           for(int i = 0; i < nBreaks; i++)
           {
               int divider = (i + 1 ) * nDivideBreaks;

               for (int j = 0; j < SpaceList.Count; j++)
               {
                   // Finds the first space beyond the block boundary and turns the space before it
                   // into a newline, so the line breaks at a word. If that first space is also the
                   // string's first space, no break is added.
                   if (SpaceList[j] > divider)
                   {
                       if (j > 0)
                       {
                           int index = SpaceList[j - 1];

                           sStringToBeModified = sStringToBeModified.Insert(index, "\n");
                           // Insert pushed the original space one place to the right, so this
                           // removes it and the string length stays the same.
                           sStringToBeModified = sStringToBeModified.Remove(index + 1, 1);
                       }

                       j = SpaceList.Count;
                   }
               }
           }
        }
        else
        {
            for (int i = 0; i < nBreaks; i++)
            {
                int divider = (i + 1) * nDivideBreaks;

                // With no spaces, the newline is placed at the raw boundary; adding i accounts for
                // the newlines already inserted.
                sStringToBeModified = sStringToBeModified.Insert(divider + i, "\n");
            }

        }
        
        return sStringToBeModified;
    }
}
