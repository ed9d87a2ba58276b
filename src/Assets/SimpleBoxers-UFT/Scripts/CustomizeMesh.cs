/*
 * Walks every child transform of a character object and, for each SkinnedMeshRenderer, compares
 * the transform's name with the mesh names stored in the character structure. A match enables that
 * renderer and loads its texture from Resources, using the texture name stored under the same key.
 * A renderer with no match is disabled. The head, moustache and teeth keys only match when the
 * global CharacterModel gender is not Female, so for a female those renderers are disabled.
 */
using UnityEngine;

public class CustomizeMesh
{
	/* Texture path */
	private const string sCharacterTextureDirectory		=	"Textures/Characters/Textures/";
	
	/* Enumerate all related SkinnedMeshRenderer */
	public static void ActivateCurrentCharParts(GameObject obj, CharacterModel.CharacterStructure theCharacterModel)
	{	
		// A null object returns without touching any renderer.
		if(null == obj) return;

		// Includes obj's own transform, but children on inactive GameObjects are skipped and so
		// keep their current state.
		Transform[] transforms	=	obj.GetComponentsInChildren<Transform>();
		foreach(Transform theTransform in transforms)
 		{
			SkinnedMeshRenderer theSkinnedMeshRenderer	=	theTransform.GetComponent<SkinnedMeshRenderer>();
			if(null != theSkinnedMeshRenderer)
			{
				// Keys are tried in order and the first equal name wins, so if two keys hold the
				// same mesh name, only the earlier key's texture is applied.
				string sMeshName	=	theTransform.name;
				
				/* Refresh all meshes and textures */
				if(sMeshName == theCharacterModel.theBodyStructureMesh["Body"].ToString())
				{
					SetMeshAndTexture(theSkinnedMeshRenderer, theCharacterModel, "Body");
				}
				else if(sMeshName == theCharacterModel.theBodyStructureMesh["EyeLeft"].ToString())
				{
					SetMeshAndTexture(theSkinnedMeshRenderer, theCharacterModel, "EyeLeft");
				}
				else if(sMeshName == theCharacterModel.theBodyStructureMesh["EyeRight"].ToString())
				{
					SetMeshAndTexture(theSkinnedMeshRenderer, theCharacterModel, "EyeRight");
				}
				else if(sMeshName == theCharacterModel.theBodyStructureMesh["Hair"].ToString())
				{
					SetMeshAndTexture(theSkinnedMeshRenderer, theCharacterModel, "Hair");
				}
				else if(	CharacterModel.Instance.GetGender() != CharacterModel.eGender.Female && 
								sMeshName == theCharacterModel.theBodyStructureMesh["Head"].ToString())
				{
					SetMeshAndTexture(theSkinnedMeshRenderer, theCharacterModel, "Head");
				}
				else if(	CharacterModel.Instance.GetGender() != CharacterModel.eGender.Female && 
								sMeshName == theCharacterModel.theBodyStructureMesh["MoustacheLeft"].ToString())
				{
					SetMeshAndTexture(theSkinnedMeshRenderer, theCharacterModel, "MoustacheLeft");
				}
				else if(	CharacterModel.Instance.GetGender() != CharacterModel.eGender.Female && 
								sMeshName == theCharacterModel.theBodyStructureMesh["MoustacheRight"].ToString())
				{
					SetMeshAndTexture(theSkinnedMeshRenderer, theCharacterModel, "MoustacheRight");
				}
				else if(	CharacterModel.Instance.GetGender() != CharacterModel.eGender.Female && 
								sMeshName == theCharacterModel.theBodyStructureMesh["TeethLower"].ToString())
				{
					SetMeshAndTexture(theSkinnedMeshRenderer, theCharacterModel, "TeethLower");
					theSkinnedMeshRenderer.enabled	=	true;
				}
				else if(	CharacterModel.Instance.GetGender() != CharacterModel.eGender.Female && 
								sMeshName == theCharacterModel.theBodyStructureMesh["TeethUpper"].ToString())
				{
					SetMeshAndTexture(theSkinnedMeshRenderer, theCharacterModel, "TeethUpper");
					theSkinnedMeshRenderer.enabled	=	true;
				}
				else
				{
					// For example, a female's teeth renderer lands here, because its branch is
					// blocked by the gender check.
					theSkinnedMeshRenderer.enabled	=	false;
				}
			}
		}
	}
	
	/* Refresh all meshes as well as textures */
	static void SetMeshAndTexture(SkinnedMeshRenderer theSkinnedMeshRenderer, CharacterModel.CharacterStructure theCharacterModel, string sHashKey)
	{
		theSkinnedMeshRenderer.enabled = true;
		
		/* Reload texture */
		string sFilePath		=	sCharacterTextureDirectory + theCharacterModel.theBodyStructureTexture[sHashKey].ToString();
		// Reading material gives this renderer its own material instance, so other renderers
		// sharing the asset keep their texture. Resources.Load returns null when no texture is at
		// the path, which leaves the material with no main texture.
		theSkinnedMeshRenderer.material.mainTexture 	=	(Texture) Resources.Load(sFilePath, typeof(Texture));
	}
}
