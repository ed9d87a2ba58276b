/*
 * Defines the customization store as a fixed catalogue. Each item ties a slot and a gender to a
 * mesh name, a model texture name and a preview texture path. SelectItems filters the catalogue by
 * slot and by the gender CharacterModel currently holds, so the same call returns different items
 * after SetGender. The catalogue is built once with the lazily created singleton and is not
 * modified afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreHandler
{
	/// <summary>
	/// These slot names are not the same strings as CharacterModel's part keys (Face against Head,
	/// MustacheLeft against MoustacheLeft). This file does not convert between them.
	/// </summary>
	public enum eStoreItem
	{
		Body = 0,
		Face,
		Hair,
		MustacheLeft,
		MustacheRight,
		TeethLower,
		TeethUpper
	}

	/// <summary>
	/// sModelMeshName and sModelMeshTextureName use the same naming as CharacterModel's per-part
	/// values; for example, "_:_:Hair01" with "Hair01" is the male Hair default there.
	/// sPreviewTexture is a Resources path read by LoadItemTexture.
	/// </summary>
	public class StoreItem
	{
		public eStoreItem theType;
		public CharacterModel.eGender theGender;
		public string sName;
		public string sDescription;
		public string sModelMeshName;
		public string sModelMeshTextureName;
		public string sPreviewTexture;

		public StoreItem(eStoreItem theType, CharacterModel.eGender theGender, string sName, string sDescription, string sModelMeshName, string sModelMeshTextureName, string sPreviewTexture)
		{
			this.theType				= theType;
			this.theGender				= theGender;
			this.sName					= sName;
			this.sDescription			= sDescription;
			this.sModelMeshName			= sModelMeshName;
			this.sModelMeshTextureName	= sModelMeshTextureName;
			this.sPreviewTexture		= sPreviewTexture;
		}

		public Texture LoadItemTexture()
		{
			// Gives null when no Texture exists at the path.
			return (Texture)Resources.Load(sPreviewTexture, typeof(Texture));
		}
	}

	#region Private Variables
	private const CharacterModel.eGender M	= CharacterModel.eGender.Male;
	private const CharacterModel.eGender F	= CharacterModel.eGender.Female;
	/// <summary>
	/// Every Body item shares this preview; the body items differ only in their model texture.
	/// </summary>
	private const string sSwatch			= "Textures/Items/Outfit_Swatch";

	private static StoreHandler theInstance = null;

	/// <summary>
	/// The counts per slot and gender are: Body 6 male and 6 female, Face 3 male, Hair 4 male and 5
	/// female, MustacheLeft 3 male, TeethLower 3 male and TeethUpper 3 male. MustacheRight has no
	/// items. The first male item of each filled slot, and the first female Body and Hair items,
	/// carry the same mesh and texture as CharacterModel's defaults for that part.
	/// </summary>
	private List<StoreItem> theCatalogue = new List<StoreItem>()
	{
		new StoreItem(eStoreItem.Body, M, "Red",	"Classic red trunks and gloves.",		"_:_:Body",	"MainCharacter",		sSwatch),
		new StoreItem(eStoreItem.Body, M, "Black",	"All black, all business.",				"_:_:Body",	"MainCharacter_Black",	sSwatch),
		new StoreItem(eStoreItem.Body, M, "Blue",	"Cool blue for a cool head.",			"_:_:Body",	"MainCharacter_Blue",	sSwatch),
		new StoreItem(eStoreItem.Body, M, "Green",	"Racing green, built for speed.",		"_:_:Body",	"MainCharacter_Green",	sSwatch),
		new StoreItem(eStoreItem.Body, M, "Pink",	"Real champs wear pink.",				"_:_:Body",	"MainCharacter_Pink",	sSwatch),
		new StoreItem(eStoreItem.Body, M, "Tan",	"Old school leather.",					"_:_:Body",	"MainCharacter_Tan",	sSwatch),
		new StoreItem(eStoreItem.Body, F, "Red",	"Classic red trunks and gloves.",		"_:_:FemaleBody",	"FemaleCharacter",			sSwatch),
		new StoreItem(eStoreItem.Body, F, "Black",	"All black, all business.",				"_:_:FemaleBody",	"FemaleCharacter_Black",	sSwatch),
		new StoreItem(eStoreItem.Body, F, "Blue",	"Cool blue for a cool head.",			"_:_:FemaleBody",	"FemaleCharacter_Blue",		sSwatch),
		new StoreItem(eStoreItem.Body, F, "Green",	"Racing green, built for speed.",		"_:_:FemaleBody",	"FemaleCharacter_Green",	sSwatch),
		new StoreItem(eStoreItem.Body, F, "Pink",	"Real champs wear pink.",				"_:_:FemaleBody",	"FemaleCharacter_Pink",		sSwatch),
		new StoreItem(eStoreItem.Body, F, "Tan",	"Old school leather.",					"_:_:FemaleBody",	"FemaleCharacter_Tan",		sSwatch),

		new StoreItem(eStoreItem.Face, M, "Square Jaw",	"A chin made for taking punches.",	"_:_:Head",		"MainCharacter",	"Textures/Items/Face_SquareJaw"),
		new StoreItem(eStoreItem.Face, M, "Broken Nose",	"It has seen a few fights.",		"_:_:Head02",	"MainCharacter",	"Textures/Items/Face_BrokenNose"),
		new StoreItem(eStoreItem.Face, M, "Cauliflower",	"Ears that tell a story.",			"_:_:Head03",	"MainCharacter",	"Textures/Items/Face_Cauliflower"),

		new StoreItem(eStoreItem.Hair, M, "Crew Cut",		"Short and simple.",				"_:_:Hair01",		"Hair01",		"Textures/Items/Hair_CrewCut"),
		new StoreItem(eStoreItem.Hair, M, "Bowl",			"Cut at home, worn with pride.",	"_:_:Bowl",			"Bowl",			"Textures/Items/Hair_Bowl"),
		new StoreItem(eStoreItem.Hair, M, "Mutton Chop",	"Sideburns of a gentleman.",		"_:_:MuttonChop",	"MuttonChop",	"Textures/Items/Hair_MuttonChop"),
		new StoreItem(eStoreItem.Hair, M, "Broom Stache",	"Sweeps the ring clean.",			"_:_:BroomStache",	"BroomStache",	"Textures/Items/Hair_BroomStache"),
		new StoreItem(eStoreItem.Hair, F, "Ponytail",		"Out of the eyes, into the ring.",	"_:_:FemaleHair01",	"FemaleHair01",	"Textures/Items/Hair_Ponytail"),
		new StoreItem(eStoreItem.Hair, F, "Curly Bob",		"Bouncy curls for a bouncy boxer.",	"_:_:CurlyBob",		"CurlyBob",		"Textures/Items/Hair_CurlyBob"),
		new StoreItem(eStoreItem.Hair, F, "Piggy Tails",	"Cute until the bell rings.",		"_:_:PiggyTails",	"PiggyTails",	"Textures/Items/Hair_PiggyTails"),
		new StoreItem(eStoreItem.Hair, F, "Side Bun",		"Neat, tight and ready.",			"_:_:SideBun",		"SideBun",		"Textures/Items/Hair_SideBun"),
		new StoreItem(eStoreItem.Hair, F, "Flip",			"A flip before the knockout.",		"_:_:Flip",			"Flip",			"Textures/Items/Hair_Flip"),

		new StoreItem(eStoreItem.MustacheLeft, M, "Pencil",		"Thin and dapper.",				"_:_:L_Moustache01",	"Moustache01",	"Textures/Items/Mustache_Pencil"),
		new StoreItem(eStoreItem.MustacheLeft, M, "Handlebar",		"Steer your way to victory.",	"_:_:L_Handlebar",		"Handlebar",	"Textures/Items/Mustache_Handlebar"),
		new StoreItem(eStoreItem.MustacheLeft, M, "Walrus",		"Big, bushy and proud.",		"_:_:L_Walrus",			"Walrus",		"Textures/Items/Mustache_Walrus"),

		new StoreItem(eStoreItem.TeethLower, M, "Pearly Whites",	"A full set, for now.",		"_:_:TeethLower01",	"Teeth01",	"Textures/Items/Teeth_Pearly"),
		new StoreItem(eStoreItem.TeethLower, M, "Gold Tooth",		"Paid for with prize money.",	"_:_:TeethLower02",	"Teeth02",	"Textures/Items/Teeth_Gold"),
		new StoreItem(eStoreItem.TeethLower, M, "Missing Tooth",	"Lost it in the third round.",	"_:_:TeethLower03",	"Teeth01",	"Textures/Items/Teeth_Missing"),
		new StoreItem(eStoreItem.TeethUpper, M, "Pearly Whites",	"A full set, for now.",		"_:_:TeethUpper01",	"Teeth01",	"Textures/Items/Teeth_Pearly"),
		new StoreItem(eStoreItem.TeethUpper, M, "Gold Tooth",		"Paid for with prize money.",	"_:_:TeethUpper02",	"Teeth02",	"Textures/Items/Teeth_Gold"),
		new StoreItem(eStoreItem.TeethUpper, M, "Missing Tooth",	"Lost it in the third round.",	"_:_:TeethUpper03",	"Teeth01",	"Textures/Items/Teeth_Missing")
	};
	#endregion

	public static StoreHandler Instance
	{
		get
		{
			if (null == theInstance)
			{
				theInstance = new StoreHandler();
			}
			return theInstance;
		}
	}

	public List<StoreItem> SelectItems(eStoreItem theType)
	{
		// The gender is read once before filtering. The first use of CharacterModel.Instance
		// builds that singleton from PlayerPrefs.
		CharacterModel.eGender theGender = CharacterModel.Instance.GetGender();
		// FindAll returns a new list in catalogue order. A slot with no match, such as
		// MustacheRight, or any slot other than Body and Hair for a female player, gives an empty
		// list rather than null.
		return theCatalogue.FindAll(delegate(StoreItem theItem) { return theItem.theType == theType && theItem.theGender == theGender; });
	}
}
