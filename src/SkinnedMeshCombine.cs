/*
 * Merges every skinned mesh renderer under a GameObject into one skinned mesh renderer on that
 * object, with one material, one diffuse atlas and, when present, one normal-map atlas.
 * CombineThisSkinnedMeshes drives two passes over a shared singleton. CreateBoneInfo records each
 * part's bone names in fixed slots keyed by the part's name. CombineSkinnedMeshes then claims
 * those slots by name, queues each submesh, remaps UVs into the packed atlases and destroys the
 * source parts. The bone pass must run first, because the combine pass looks up bones by name only
 * through those slots.
 */
using UnityEngine;
using System.Collections;

public class SkinnedMeshCombine{

	public const string sNormalMapName = "_Bump";
	public const string sShaderOpaqueBumpedSpecular = "Custom/Opaque Bumped Specular";
	
    /// <summary>
    /// Shared empty list returned when no slot matches a part name; its zero Count sends the
    /// combine loop to its warning branch, and no bones are added for that part.
    /// </summary>
    private ArrayList sEmpty = new ArrayList();
    /// <summary>
    /// Twelve slots, so at most twelve parts per call keep their bone names; see
    /// GetBoneInfoContainer2BeFilled for what happens past that.
    /// </summary>
    private sPartsInfo[] sPartInfo = new sPartsInfo[ 12 ];
    private struct sPartsInfo
    {
        public string sMeshName;
        public ArrayList aBoneInfo;
    }

/// --------------------Static Interface ---------------------------------
	private static SkinnedMeshCombine myInstance = null;
    /// <summary>
    /// Created lazily on first use, and its containers are set up once; later calls reuse the same
    /// slots after CreateBoneInfo clears them.
    /// </summary>
    private static SkinnedMeshCombine Instance
	{
		get
		{
			if( myInstance == null )
			{
				myInstance = new SkinnedMeshCombine();
				myInstance.InitPartInfoContainers();
			}

			return myInstance;
		}
	}

    public static void CombineThisSkinnedMeshes( ref GameObject pObj )
    {
        Instance.CreateBoneInfo( pObj );
        Instance.CombineSkinnedMeshes( pObj );
    }
/// --------------------End Static Interface ---------------------------------

    private void InitPartInfoContainers()
        {
            for( int iX = 0, xMax = sPartInfo.Length; iX < xMax; ++iX )
            {
                // The array element is assigned through its index, so the struct stored in the
                // array changes; assigning to a copied struct would leave the slot untouched.
                sPartInfo[ iX ].sMeshName = string.Empty;
                if( null == sPartInfo[ iX ].aBoneInfo )
                {
                    sPartInfo[ iX ].aBoneInfo = new ArrayList();
                }
                else
                {
                    Debug.LogWarning( "Containers should be null/empty.  Why isn't it?" );
                }
            }
        }

    private void CombineSkinnedMeshes( GameObject pObj )
    {
        ArrayList combineInstanceAL = new ArrayList( );
        ArrayList materialAL = new ArrayList( );
        ArrayList boneAL = new ArrayList( );
        // The two lists start identical: transforms supplies the parts to merge and transforms2 is
        // searched by name for bones, so every removal below is applied to both at the same index.
        ArrayList transforms = new ArrayList (pObj.GetComponentsInChildren<Transform>());
        ArrayList transforms2 = new ArrayList (pObj.GetComponentsInChildren<Transform> ());
        ArrayList diffuseTexturesAL = new ArrayList( );
        ArrayList normalTexturesAL = new ArrayList ();

        SkinnedMeshRenderer[] smrs = pObj.GetComponentsInChildren< SkinnedMeshRenderer >();
        bool bHasNormalMap = false;
        if(smrs.Length == 0)
        {
            return;
        }

        // Walks backwards so that RemoveAt only shifts entries that have already been visited.
        for (int i = transforms.Count - 1; i >= 0; i--)
        {
            if (((Transform)transforms [i]).GetComponent<DoNotMeshWithMe>() != null) //remove the stuff we don't want to show
            {
                for (int j = 0; j < smrs.Length; j++)
                {
                    if (smrs[j].transform == (Transform)transforms [i])
                    {
                        ArrayList tAL = new ArrayList(smrs);
                        tAL.RemoveAt(j);

                        smrs = new SkinnedMeshRenderer[tAL.Count];
                        for (int k = 0; k < tAL.Count; k++)
                        {
                            smrs[k] = (SkinnedMeshRenderer)tAL[k];
                        }
                        break;
                    }
                }

                transforms.RemoveAt (i);
                transforms2.RemoveAt (i);
            }
        }

		int totalSubMeshes = 0;
		foreach( SkinnedMeshRenderer smr in smrs)
		{
			totalSubMeshes += smr.sharedMesh.subMeshCount;
		}
		// Indexed by vIndex, with one entry per queued CombineInstance in combine order, so the UV
		// passes can tell which part's atlas rect applies to each vertex range.
		int[] vertexCount = new int[totalSubMeshes];
		int[] textureIndex = new int[totalSubMeshes]; //per combined submesh: its part's rect in the diffuse/normal atlas, -1 if the part has none
		int[] normalIndex = new int[totalSubMeshes];

        int vIndex = 0;

        foreach ( Transform pPart in transforms )
        {
            if( null == pPart )
            {
                continue;
            }

            SkinnedMeshRenderer pSMesh = pPart.GetComponent< SkinnedMeshRenderer >();
            if( null == pSMesh )
            {
                continue;
            }

            if(pSMesh.material.name=="goggles")
            {
                Debug.LogError("Goggles");
            }

            // Claimed before the enabled check, so even a disabled part uses up its name match and
            // a later part of the same name gets the next slot.
            ArrayList aBones = GetBoneInfoContainer(pPart.name);
            if( false == pSMesh.enabled )
            {
                Object.Destroy(pSMesh.material);
                Object.Destroy(pSMesh.gameObject);

                continue;
            }

            materialAL.AddRange(pSMesh.materials);

            //this section updates the textures
            int nTexture = -1, nNormal = -1;
            if(pSMesh.material.mainTexture != null)  //we have a texture that matters!
            {
                // ArrayList.Add returns the new element's position, which is also that texture's
                // index in the array passed to PackTextures and so in the rects it returns.
                nTexture = diffuseTexturesAL.Add(pSMesh.renderer.material.mainTexture as Texture2D);

                #region Normal Map Wiring
                if (pSMesh.renderer.material.HasProperty (sNormalMapName)) { //not all parts have normal textures...
                    nNormal = normalTexturesAL.Add (pSMesh.renderer.material.GetTexture (sNormalMapName) as Texture2D);
                    bHasNormalMap = true;
                }
                #endregion
            }


            for (int i1 = 0; i1 < pSMesh.sharedMesh.subMeshCount; ++i1 )
            {
                CombineInstance pCombine = new CombineInstance( );
                pCombine.mesh = pSMesh.sharedMesh;
                pCombine.subMeshIndex = i1;
                combineInstanceAL.Add( pCombine );

                vertexCount[vIndex] = pCombine.mesh.vertexCount;
                textureIndex[vIndex] = nTexture;
                normalIndex[vIndex] = nNormal;
                vIndex++;
				
				// Each of the part's bone names is matched to the first transform of that name,
				// and the result is appended once per submesh iteration in the part's own bone
				// order.
				if( 0 < aBones.Count ) //if you don't have bones in your parent transform, you get nothin in the loop below:(
				{
					foreach( string sBone in aBones )
					{
						foreach (Transform tX in transforms2)
						{
							if(null == tX || tX.name != sBone)
							{
								continue;    
							}
                        
							boneAL.Add(tX);
							break;    
						}
					}
				}
				else
				{
					Debug.LogWarning("Something is going wrong with the mesh combine");
				}
            }
            

            // The mesh itself stays referenced by the queued CombineInstances; only the part's
            // GameObject goes.
            Object.Destroy( pSMesh.gameObject );
        }

        //set up the mesh/skinned mesh renderer
        pObj.AddComponent< SkinnedMeshRenderer >( );
        SkinnedMeshRenderer thatSMR = pObj.GetComponent<SkinnedMeshRenderer>();
        thatSMR.sharedMesh = new Mesh( );
        // With mergeSubMeshes true the result has one submesh, so one material can draw it. With
        // useMatrices false the vertices are taken as stored, with no part transform applied.
        thatSMR.sharedMesh.CombineMeshes( combineInstanceAL.ToArray(typeof(CombineInstance)) as CombineInstance[], true, false );
		
		//This code combines the textures used, so it doesn't use 1 material per mesh


        Texture2D theTextureAtlas = new Texture2D( 128, 128 );
        // Zero padding and a 2048 limit; the returned rects are in atlas UV space, one per input
        // texture, in input order.
        Rect[] packingResult = theTextureAtlas.PackTextures( diffuseTexturesAL.ToArray( typeof(Texture2D) ) as Texture2D[], 0, 2048, false );


        // Create a new Vector2 array for the new Material
        Vector2[] meshUVs = thatSMR.sharedMesh.uv;
        Vector2[] atlasUVs = new Vector2[meshUVs.Length];

        // Loop through and convert original Bone UVs to the new Texture Atlas's UV
        int oldTextIndex = 0;
        int verts = 0;
        for ( int uvIndex = 0; uvIndex < atlasUVs.Length; ++uvIndex ) {

            // A part without a texture has index -1 and gets the full 0..1 rect, so its UVs pass
            // through unchanged.
            Rect theRect = 0 > textureIndex[oldTextIndex] ? new Rect(0, 0, 1, 1) : packingResult[textureIndex[oldTextIndex]];
            atlasUVs[uvIndex].x = Mathf.Lerp(theRect.xMin, theRect.xMax, meshUVs[uvIndex].x);
            atlasUVs[uvIndex].y = Mathf.Lerp(theRect.yMin, theRect.yMax, meshUVs[uvIndex].y);

            // This advances to the next entry on the last vertex of the current range. For
            // example, with vertexCount {4, 6}, vertices 0–3 use entry 0; at uvIndex 3, 3 >=
            // 4-1+0, so verts becomes 4. Vertices 4–9 use entry 1, and the next step comes at
            // uvIndex 9 = 6-1+4.
            if(uvIndex >= vertexCount[oldTextIndex]-1 +verts)
            {
                verts += vertexCount[oldTextIndex];
                oldTextIndex++;
            }
        }

        #region Normal Map Combine

        Texture2D theNormalAtlas = null;
        Vector2[] atlasUVs1 = null; //mesh uv1's used for the normal map
       
        // Built only if some textured part had the normal-map property. Parts without one keep
        // index -1 and the identity rect, just as in the diffuse pass.
        if (bHasNormalMap) {
            theNormalAtlas = new Texture2D (128, 128);
            Rect[] packingResult1 = theNormalAtlas.PackTextures (normalTexturesAL.ToArray (typeof(Texture2D)) as Texture2D[], 0, 2048, false);


            // The normal atlas is mapped through the mesh's secondary UV set, walked with the same
            // vertexCount ranges as the diffuse pass.
            Vector2[] meshUVs1 = thatSMR.sharedMesh.uv1;
            atlasUVs1 = new Vector2[meshUVs1.Length];

            // Loop through and convert original Bone UVs to the new Texture Atlas's UV
            oldTextIndex = 0;
            verts = 0;
            for (int uvIndex = 0; uvIndex < atlasUVs1.Length; ++uvIndex) {

                Rect theRect = 0 > normalIndex [oldTextIndex] ? new Rect (0, 0, 1, 1) : packingResult1 [normalIndex [oldTextIndex]];
                atlasUVs1 [uvIndex].x = Mathf.Lerp (theRect.xMin, theRect.xMax, meshUVs1 [uvIndex].x);
                atlasUVs1 [uvIndex].y = Mathf.Lerp (theRect.yMin, theRect.yMax, meshUVs1 [uvIndex].y);
                if (uvIndex >= vertexCount [oldTextIndex] - 1 + verts) {
                    verts += vertexCount [oldTextIndex];
                    oldTextIndex++;
                }

            }
        }

        #endregion

        if( null != materialAL && 0 < materialAL.Count)
        {
            // The first collected material is reused as the single shared material and receives
            // the atlas, so the combined mesh takes its shader and other settings.
            Material theMat = materialAL[0] as Material;
            theMat.mainTexture = theTextureAtlas;
            thatSMR.sharedMesh.uv = atlasUVs;

            #region Apply Normal Map Atlas
            // Normal-map UVs are written only when the chosen material has the bump property.
            if( theMat.HasProperty (sNormalMapName) ) {
                theMat.SetTexture (sNormalMapName, theNormalAtlas);
                thatSMR.sharedMesh.uv1 = atlasUVs1;
            }
            #endregion

            thatSMR.sharedMaterial = theMat;
            for( int i1 = 1; i1 < materialAL.Count; ++i1 ) //the parts' own copies that the combined mesh doesn't use
            {
                if( theMat != materialAL[i1] )
                {
                    Object.Destroy( materialAL[i1] as Material );
                }
            }
        }

        // The bone order follows the order in which parts and submeshes were queued above.
        thatSMR.bones = boneAL.ToArray( typeof( Transform ) ) as Transform[];
    }

    //We store this info for mesh combining the helds that are combine unto the skeleton
    //As a part of the mesh combining processe
    private void CreateBoneInfo( GameObject pObj )
    {
        // Empties every slot name and list, so names from an earlier call can't match parts of
        // this object.
        ClearBoneInfoContainer( );

        Transform[] aAnatomy = pObj.GetComponentsInChildren< Transform >( );
        foreach( Transform pPart in aAnatomy )
        {
			
            SkinnedMeshRenderer pSMRenderer = pPart.GetComponent< SkinnedMeshRenderer >( );
            if( null != pSMRenderer && null == pPart.GetComponent<DoNotMeshWithMe>() )
            {
                // A component's name is its GameObject's name, so this key matches the pPart.name
                // lookup done later in CombineSkinnedMeshes.
                ArrayList aBoneInfo2Fill = GetBoneInfoContainer2BeFilled( pSMRenderer.name );

                // This clear is a guard; a freshly claimed slot should already be empty after
                // ClearBoneInfoContainer.
                if( 0 < aBoneInfo2Fill.Count )
                {
                    aBoneInfo2Fill.Clear( );
                }

                foreach( Transform pBone in pSMRenderer.bones )
                {
                    aBoneInfo2Fill.Add( pBone.name );
                }
            }
        }
    }

    private ArrayList GetBoneInfoContainer( string sMeshName )
    {
        // An empty name is rejected up front, because free slots are marked by an empty name and
        // would otherwise match.
        if( 0 < sMeshName.Length )
        {
            for( int i1 = 0, iMax = sPartInfo.Length; i1 < iMax; ++i1 )
            {
                if( sMeshName == sPartInfo[i1].sMeshName )
                {
                    // Clearing the name makes each slot answer one lookup only. Two parts with the
                    // same name therefore get their slots in the order both passes visit them.
                    sPartInfo[i1].sMeshName = string.Empty; //taken, so a later part of the same name gets its own
                    return sPartInfo[ i1 ].aBoneInfo;
                }
            }
        }
        Debug.LogWarning( "Empty Info Requested!!! String: " + sMeshName );
        return sEmpty;
    }

    private void ClearBoneInfoContainer( )
    {
        for( int iX = 0, xMax = sPartInfo.Length; iX < xMax; ++iX )
        {
            sPartInfo[ iX ].sMeshName = string.Empty;
            sPartInfo[ iX ].aBoneInfo.Clear( );
        }
    }

    /// <summary>
    /// Claims the first free slot. Past twelve parts it returns a new list not held by any slot, so
    /// those bone names are dropped and the later lookup falls back to sEmpty.
    /// </summary>
    private ArrayList GetBoneInfoContainer2BeFilled( string sMeshName )
    {
        if( 0 < sMeshName.Length )
        {
            for( int i1 = 0, iMax = sPartInfo.Length; i1 < iMax; ++i1 )
            {
                if( 0 == sPartInfo[i1].sMeshName.Length )
                {
                    sPartInfo[i1].sMeshName = sMeshName;
                    return sPartInfo[ i1 ].aBoneInfo;
                }
            }
        }
        Debug.LogWarning( "Empty Info Container Requested!!! String: " + sMeshName );
        return new ArrayList( );
    }    
}
