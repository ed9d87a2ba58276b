using UnityEngine;


/// <summary>
/// Dress up.
/// </summary>
public class DressUp : MonoBehaviour {
	public delegate void DressUpEventHandler();
	
	public static event DressUpEventHandler evnt_ToFace;
	public static event DressUpEventHandler evnt_ToBody;
	public static event DressUpEventHandler evnt_ToLegs;
	public static event DressUpEventHandler evnt_ToShoes;
	public static event DressUpEventHandler evnt_ToOriginal;
	public static event DressUpEventHandler evnt_DressUp;
	
	/// <summary>
	/// Evnt_s to face.
	/// </summary>
	public static void Evnt_ToFace() {
		if(evnt_ToFace != null)
			evnt_ToFace();
	}
		
	/// <summary>
	/// Evnt_s to body.
	/// </summary>
	public static void Evnt_ToBody()
	{
		if(evnt_ToBody != null)
			evnt_ToBody();
	}
		
	/// <summary>
	/// Evnt_s to legs.
	/// </summary>
	public static void Evnt_ToLegs()
	{
		if(evnt_ToLegs != null)
			evnt_ToLegs();
	}
		
	/// <summary>
	/// Evnt_s to shoes.
	/// </summary>
	public static void Evnt_ToShoes()
	{
		if(evnt_ToShoes != null)
			evnt_ToShoes();
	}
		
	/// <summary>
	/// Evnt_s to original position.
	/// </summary>
	public static void Evnt_ToOriginalPos()
	{
		if(evnt_ToOriginal != null)
			evnt_ToOriginal();
	}
		
	/// <summary>
	/// Evnt_s the dressup.
	/// </summary>
	public static void Evnt_DressUp()
	{
		if(evnt_DressUp != null)
			evnt_DressUp();
	}
		
	public Transform theFaceLocation;
	public Transform theBodyLocation;
	public Transform theLegsLocation;
	public Transform theShoesLocation;
	public Transform theOriginalLocation;
		
	public Player thePlayer;

	void Start () {
		evnt_ToFace		= null;
		evnt_ToBody		= null;
		evnt_ToLegs		= null;
		evnt_ToShoes		= null;
		evnt_ToOriginal	= null;
		evnt_DressUp		= null;
			
		evnt_ToFace		+= new DressUpEventHandler(ToFace);
		evnt_ToBody		+= new DressUpEventHandler(ToBody);
		evnt_ToLegs		+= new DressUpEventHandler(ToLegs);
		evnt_ToShoes		+= new DressUpEventHandler(ToShoes);
		evnt_ToOriginal	+= new DressUpEventHandler(ToOriginal);
		evnt_DressUp	+= new DressUpEventHandler(UpdateMesh);

		thePlayer = CharacterModel.Instance.LoadPlayerPrefab(false, true);
	}
		
	/// <summary>
	/// Entity faced face.
	/// </summary>
	public void ToFace()
	{
		Cam.DoMoveTo(this.theFaceLocation.position, 2, iTween.EaseType.easeInQuad);
	}
		
	/// <summary>
	/// Entity faced body.
	/// </summary>
	public void ToBody()
	{
		Cam.DoMoveTo(this.theBodyLocation.position, 2, iTween.EaseType.easeInQuad);
	}
		
	/// <summary>
	/// Entity faced legs.
	/// </summary>
	public void ToLegs()
	{
		Cam.DoMoveTo(this.theLegsLocation.position, 2, iTween.EaseType.easeInQuad);
	}
		
	/// <summary>
	/// Entity faced shoes.
	/// </summary>
	public void ToShoes()
	{
		Cam.DoMoveTo(this.theShoesLocation.position, 2, iTween.EaseType.easeInQuad);
	}
		
	/// <summary>
	/// Entity originals.
	/// </summary>
	public void ToOriginal()
	{
		if(null != theOriginalLocation)	
			Cam.DoMoveTo(this.theOriginalLocation.position, 1, iTween.EaseType.easeInQuad);
	}

	public void UpdateMesh()
	{
		if(null != thePlayer)
		{
			CustomizeMesh.ActivateCurrentCharParts(CharacterModel.Instance.GetBoxerGameObject(), CharacterModel.Instance.GetCharacterStructure());
		}
	}
}
