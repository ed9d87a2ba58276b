using UnityEngine;
using System;
using System.Reflection;

public class PxUtil
{
	public struct Int2
	{
		public int x, y;
	}
	
	// Returns the closest point on a line segment to a point
	// If unclamped, it can go beyond the segment into a pseudo-infinite line
	public static Vector3 GetClosestPtOnLine3D( Vector3 inPt, Vector3 inLineStart, Vector3 inLineEnd, bool inClampSegment )
	{
		Vector3 v = inPt - inLineStart;
		Vector3 d = inLineEnd - inLineStart;		// Direction vector of line
		float d2 = d.x*d.x + d.y*d.y + d.z*d.z;		// length of d squared
		float v_dot_d = v.x*d.x + v.y*d.y + v.z*d.z;	// v dotted with d
		// A zero-length segment gives t = 0 and returns inLineStart. For start (0,0,0), end
		// (2,0,0) and pt (3,1,0), t = 6/4 = 1.5, which clamps to 1 and gives the end point.
		float t = d2 > 0f ? v_dot_d / d2 : 0f;	// t is the step along d to project onto		
		
		// clamp t to within 0 and 1
		if ( inClampSegment )
		{
			if ( t < 0f ) t = 0f;
			else if ( t > 1.0f ) t = 1.0f;
		}
		
		return inLineStart + d * t;		// The closest point
	}

	// Returns the closest point on a line segment to a point
	// If unclamped, it can go beyond the segment into a pseudo-infinite line
	public static Vector2 GetClosestPtOnLine2D( Vector2 inPt, Vector2 inLineStart, Vector2 inLineEnd, bool inClampSegment )
	{
		Vector2 v = inPt - inLineStart;
		Vector2 d = inLineEnd - inLineStart;		// Direction vector of line

		float d2 = d.x*d.x + d.y*d.y ;			// length of d squared
		float v_dot_d = v.x*d.x + v.y*d.y; 	// v dotted with d
		float t = d2 > 0f ? v_dot_d / d2 : 0f;	// t is the step along d to project onto		
		
		// clamp t to within 0 and 1
		if ( inClampSegment )
		{
			if ( t < 0f ) t = 0f;
			else if ( t > 1.0f ) t = 1.0f;
		}
		
		return inLineStart + d * t;		// The closest point
	}
	
	//This scales the first value to be a certain percentage between the second set
	public static float ScaleValueBetweenRange( float fVal, float fLeftMin, float fLeftMax, float fRightMin, float fRightMax )
	{
		float fLeftSize = fLeftMax - fLeftMin;
		float fRightSize = fRightMax - fRightMin;
		
		// Input is clamped first, so the result stays between fRightMin and fRightMax. For
		// example, 5 in 0..10 maps to 150 in 100..200.
		fVal = Mathf.Clamp( fVal, fLeftMin, fLeftMax );
		
		float fIndex = ( fVal - fLeftMin ) / fLeftSize;
		
		return fRightMin + fIndex * fRightSize;
	}
	
	
	//this will recursively set all of a componenet in children to on or off
	public static void RecursiveSetChildComponentsTo<T>(Transform parent, bool bOn) where T : Component{
	 	foreach(Transform child in parent){
			RecursiveSetChildComponentsTo<T>(child, bOn);
		}
		
		// Children are handled before their parent. Reflection is used because Component has no
		// enabled property, so T must declare a public settable one.
		T component = parent.GetComponent(typeof(T)) as T;
		if(component != null){
			PropertyInfo prop = typeof(T).GetProperty("enabled");
			prop.SetValue(component,bOn,null);
		}
		
	}
	
	/// <summary>
	/// These are the corners of cell (x, y) in a grid of lengthOfSide cells. The order is
	/// bottom-left, bottom-right, top-left, top-right. For x=1, y=2 and side 4, they are
	/// (0.25,0.5), (0.5,0.5), (0.25,0.75) and (0.5,0.75).
	/// </summary>
	public static Vector2[] GenericSquareUV( float x, float y, int lengthOfSide )
	{
		Vector2[] returnMe = new Vector2[4];
		returnMe[0] = new Vector2( ( x ) / lengthOfSide, ( y ) / lengthOfSide );
		returnMe[1] = new Vector2( ( x + 1 ) / lengthOfSide, ( y ) / lengthOfSide );
		returnMe[2] = new Vector2( ( x ) / lengthOfSide, ( y + 1 ) / lengthOfSide );
		returnMe[3] = new Vector2( ( x + 1 ) / lengthOfSide, ( y + 1 ) / lengthOfSide );
		return returnMe;		
	}
	
	public static Vector2[] GenericRectangleUV( float x, float y, int lengthOfSideX, int lengthOfSideY )
	{
		Vector2[] returnMe = new Vector2[4];
		returnMe[0] = new Vector2( ( x ) / lengthOfSideX, ( y ) / lengthOfSideY );
		returnMe[1] = new Vector2( ( x + 1 ) / lengthOfSideX, ( y ) / lengthOfSideY );
		returnMe[2] = new Vector2( ( x ) / lengthOfSideX, ( y + 1 ) / lengthOfSideY );
		returnMe[3] = new Vector2( ( x + 1 ) / lengthOfSideX, ( y + 1 ) / lengthOfSideY );
		return returnMe;		
	}
	
	
	public static int[] BoolToInt( bool[] theArray )
	{
		int[] retArray = new int[ theArray.Length ];
		for( int i = 0; i < retArray.Length; ++i ) {
			if( theArray[i] ) {
				retArray[i] = 1;
			}
		}

		return retArray;
	}
	
	public static bool[] IntToBool( int[] theArray )
	{
		bool[] retArray = new bool[ theArray.Length ];
		for( int i = 0; i < retArray.Length; ++i ) {
			// Any non-zero value, including negatives, maps to true.
			if( 0 != theArray[i] ) {
				retArray[i] = true;
			}
		}

		return retArray;
	}
	
	//IntoSeconds must be geater thn 0
	public static string FormatTime( int inSeconds )
	{
		// 3725 gives "1:02:05" and 125 gives "2:05". The leading field is never zero-padded.
		int seconds = inSeconds % 60;
		int minutes = inSeconds / 60;
		int hours =  minutes / 60;
		
		if( minutes >= 60 )
		{
			minutes = minutes % 60;
			return string.Format( "{0}:{1:00}:{2:00}",hours,minutes,seconds );
		}
		else
		{
			return string.Format( "{0}:{1:00}",minutes,seconds );
		}
	}	
	
	public static string WordWrapByCharacters( string inString, int inMaxCharactersPerLine )
	{
		int lastStartPos = 0;		
		int stringPos = inMaxCharactersPerLine;
		
		while( stringPos < inString.Length )
		{
			int i;
			// This scans back from the limit for a space after the current line start. The space
			// found is replaced by the newline. Otherwise the break is forced at stringPos.
			for( i = stringPos; i > lastStartPos && inString[i] != ' '; --i ) { }
			if( i == lastStartPos ) i = stringPos;
			else inString = inString.Remove( i, 1 );
			
			// With max 5, "hello world" becomes "hello\nworld". The next search starts 5
			// characters after the newline.
			inString = inString.Insert( i, "\n" );
			
			lastStartPos = i + 1;
			stringPos = lastStartPos + inMaxCharactersPerLine;
		}
		return inString;
	}

	
	// Returns the angle to face v2 from v1 (based on v2's velocity)
	public static float GetAngle2FaceVelocity(Vector2 v1, Vector2 v2)
	{
		// The direction from v1 to v1 plus unit v2 is v2's own direction. Subtracting 90 makes +y
		// read as 0. For v2 = (0,1) this gives 0, and for v2 = (1,0) it gives 270.
		Vector2 v3 = v1 + v2.normalized;
		float angle = GetAngleBetweenVects(v1, v3, false);
		angle -= 90;
		if(angle < 0.0f)
		{
			angle += 360.0f;
		}
		return angle;
	}
	
	public static float GetAngleBetweenVects(Vector2 v1, Vector2 v2, bool bSigned = true)
	{
		// Atan2 gives (-180, 180]. Unsigned results are moved into [0, 360).
		float angle = Mathf.Atan2(v2.y - v1.y, v2.x - v1.x) * Mathf.Rad2Deg;
		if(!bSigned && angle < 0.0f)
		{
			angle += 360.0f;
		}
		return angle;
	}
	
	/// <summary>
	/// This is evaluated once, when the class is first used, and matches exact model strings only.
	/// </summary>
	private static bool isKindleFireHD = IsAKindleFireHD();
	public static bool IsKindleFireHD
	{
		get { return isKindleFireHD; }
	}
	
	private static bool IsAKindleFireHD()
	{
		string device = SystemInfo.deviceModel;

		if ( device == "Amazon KFTT" || device == "Amazon KFJWI" || device == "Amazon KFJWA" )
		{
			Debug.Log("Is a kindle fire HD");
			return true;
		}

		return false;
	}


    /// <summary>
    /// This sorts a copy of the input in place. Output returns that same copy.
    /// </summary>
    public class QuickSort<T> where T : IComparable
    {
        T[] input;

        public QuickSort(T[] values)
        {
            input = new T[values.Length];
            for (int i = 0; i < values.Length; i++)
                input[i] = values[i];
        }

        public T[] Output
        {
            get { return input; }
        }

        // QuickSort pivot point
        public int getPivotPoint(int begPoint, int endPoint)
        {
            // The first element is the pivot. m stops at an element greater than it and n at one
            // smaller, then those two are swapped. Equal elements can end up on either side.
            int pivot = begPoint;
            int m = begPoint + 1, n = endPoint;

            while (m < endPoint && input[pivot].CompareTo(input[m]) >= 0)
                m++;

            while (n > begPoint && input[pivot].CompareTo(input[n]) <= 0)
                n--;

            while (m < n)
            {
                T temp = input[m];
                input[m] = input[n];
                input[n] = temp;

                while (m < endPoint && input[pivot].CompareTo(input[m]) >= 0)
                    m++;

                while (n > begPoint && input[pivot].CompareTo(input[n]) <= 0)
                    n--;
            }

            if (pivot != n)
            {
                T temp = input[n];
                input[n] = input[pivot];
                input[pivot] = temp;
            }

            return n;
        }

        public void Sorting(int beg, int end)
        {
            // Bounds are inclusive, so an empty array calls Sorting(0, -1) and returns
            // immediately.
            if (end <= beg)
                return;

            int pivot = getPivotPoint(beg, end);

            if (pivot > beg)
                Sorting(beg, pivot - 1);

            if (pivot < end)
                Sorting(pivot + 1, end);
        }

        public void Sort()
        {
            Sorting(0, input.Length - 1);
        }

    }
    
}
