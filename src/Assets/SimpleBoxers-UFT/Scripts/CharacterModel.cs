/*
 * Keeps the player's chosen gender and, for each gender, a per-part map of mesh and texture names.
 * These are read from PlayerPrefs, falling back to built-in defaults, when the singleton is first
 * accessed. The getters pick the structure, display name and image paths for the current gender.
 * SetGender changes memory only. SaveCharacterModelSettings writes back the gender and the current
 * gender's structure, but not the other gender's. LoadPlayerPrefab replaces any boxer object it
 * spawned before with a fresh instance wrapped in a Player.
 */
using UnityEngine;
using System.Collections;

public class CharacterModel
{
	public enum eGender
	{
		Male = 0,
		Female = 1
	}

	public class CharacterStructure
	{
		public Hashtable theBodyStructureMesh		= new Hashtable();
		public Hashtable theBodyStructureTexture	= new Hashtable();

		/// <summary>
		/// sMeshes and sTextures must run parallel to sParts, with nine entries each. A stored
		/// value wins over the default. Example key: "Character" + Male + "Mesh" + "Hair" gives
		/// "CharacterMaleMeshHair", because the enum formats as its name.
		/// </summary>
		public CharacterStructure(eGender theGender, string[] sMeshes, string[] sTextures)
		{
			for (int i = 0; i < sParts.Length; ++i)
			{
				theBodyStructureMesh[sParts[i]]		= PlayerPrefs.GetString(sPrefsKey + theGender + "Mesh" + sParts[i], sMeshes[i]);
				theBodyStructureTexture[sParts[i]]	= PlayerPrefs.GetString(sPrefsKey + theGender + "Texture" + sParts[i], sTextures[i]);
			}
		}

		public void Save(eGender theGender)
		{
			// Both tables are filled with the same sParts keys, so iterating the mesh keys covers
			// the textures too.
			foreach (string sPart in theBodyStructureMesh.Keys)
			{
				PlayerPrefs.SetString(sPrefsKey + theGender + "Mesh" + sPart, theBodyStructureMesh[sPart].ToString());
				PlayerPrefs.SetString(sPrefsKey + theGender + "Texture" + sPart, theBodyStructureTexture[sPart].ToString());
			}
		}
	}

	#region Private Variables
	private const string sPrefsKey = "Character";
	/// <summary>
	/// The default arrays below are indexed in this same order.
	/// </summary>
	private static readonly string[] sParts = { "Body", "Head", "EyeLeft", "EyeRight", "Hair", "MoustacheLeft", "MoustacheRight", "TeethLower", "TeethUpper" };
	private static readonly string[] sMaleMeshes = { "_:_:Body", "_:_:Head", "_:_:L_Eye", "_:_:R_Eye", "_:_:Hair01", "_:_:L_Moustache01", "_:_:R_Moustache01", "_:_:TeethLower01", "_:_:TeethUpper01" };
	private static readonly string[] sMaleTextures = { "MainCharacter", "MainCharacter", "Eye", "Eye", "Hair01", "Moustache01", "Moustache01", "Teeth01", "Teeth01" };
	private static readonly string[] sFemaleMeshes = { "_:_:FemaleBody", "_:_:Head", "LeftFemaleEye", "RightFemaleEye", "_:_:FemaleHair01", "_:_:L_Moustache01", "_:_:R_Moustache01", "_:_:TeethLower01", "_:_:TeethUpper01" };
	private static readonly string[] sFemaleTextures = { "FemaleCharacter", "FemaleCharacter", "Eye", "Eye", "FemaleHair01", "Moustache01", "Moustache01", "Teeth01", "Teeth01" };

	private static CharacterModel theInstance = null;

	private eGender theGender;
	private CharacterStructure theMaleStructure;
	private CharacterStructure theFemaleStructure;
	private GameObject theBoxerGameObject;
	#endregion

	#region Getters And Setters
	public static CharacterModel Instance
	{
		get
		{
			if (null == theInstance)
			{
				theInstance = new CharacterModel();
			}
			return theInstance;
		}
		// Assigning null makes the next read rebuild the model from PlayerPrefs, discarding
		// unsaved changes.
		set { theInstance = value; }
	}
	#endregion

	private CharacterModel()
	{
		theGender			= (eGender)PlayerPrefs.GetInt(sPrefsKey + "Gender", (int)eGender.Male);
		theMaleStructure	= new CharacterStructure(eGender.Male, sMaleMeshes, sMaleTextures);
		theFemaleStructure	= new CharacterStructure(eGender.Female, sFemaleMeshes, sFemaleTextures);
	}

	public eGender GetGender()
	{
		return theGender;
	}

	public void SetGender(eGender theNewGender)
	{
		// Not persisted until SaveCharacterModelSettings runs.
		theGender = theNewGender;
	}

	public string GetNameOfPlayer()
	{
		return theGender == eGender.Female ? "Charlotte" : "Brisco";
	}

	public CharacterStructure GetCharacterStructure()
	{
		return theGender == eGender.Female ? theFemaleStructure : theMaleStructure;
	}

	public void SaveCharacterModelSettings()
	{
		PlayerPrefs.SetInt(sPrefsKey + "Gender", (int)theGender);
		GetCharacterStructure().Save(theGender);
	}

	public GameObject GetBoxerGameObject()
	{
		return theBoxerGameObject;
	}

	public Player LoadPlayerPrefab(bool bCombineMesh, bool bOpaque)
	{
		// Unity's Object bool skips this when nothing was spawned or it is already destroyed.
		// Destroy takes effect at the end of the frame, so the old and new objects coexist
		// briefly.
		if (theBoxerGameObject)
		{
			GameObject.Destroy(theBoxerGameObject);
		}
		// The prefab path is "Prefabs/Boxers/" plus the model name AIBoxerResources gives for
		// eOpponent.Shadow; the gender is not used here.
		theBoxerGameObject = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Boxers/" + new AIBoxerResources(eOpponent.Shadow, null).GetModelName));
		return new Player(theBoxerGameObject, bCombineMesh, bOpaque);
	}

	public Texture GetVersusImage()
	{
		// The path ends with the gender's name, for example "Textures/Versuses/PlayerFemale".
		return (Texture)Resources.Load("Textures/Versuses/Player" + theGender, typeof(Texture));
	}

	public Texture Get2DRenderImage()
	{
		return (Texture)Resources.Load("Textures/Renders/Player" + theGender, typeof(Texture));
	}
}
