/*
 * Memoizes Resources.Load in one static dictionary keyed by the path, or by the path plus "|" and
 * the type's full name, so typed and untyped loads of one path are cached apart.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceCache
{
	private static Dictionary<string, Object> theCache = new Dictionary<string, Object>();

	public static Object Load( string sPath )
	{
		return Load( sPath, null );
	}

	public static Object Load( string sPath, System.Type theType )
	{
		string sKey = ( null == theType ) ? sPath : sPath + "|" + theType.FullName;
		Object theResource;
		// Unity's == also counts a destroyed object as null, so a destroyed entry and a failed
		// (null) load are both loaded again on the next call.
		if ( !theCache.TryGetValue( sKey, out theResource ) || null == theResource )
		{
			theResource = ( null == theType ) ? Resources.Load( sPath ) : Resources.Load( sPath, theType );
			theCache[ sKey ] = theResource;
		}
		return theResource;
	}
}
