// The host's part of each scene: the engine scene files are not part of the project, so when a scene loads this builds
// the objects the game's code looks up in it (names, components, the fields the code reads; no art), then its Game.
// The start program and the tests both start scenes through Hook().
using System.Linq;
using UnityEngine;

public static class Scenes
{
	public static void Hook()
	{
		EngineHost.SceneLoaded += s =>
		{
			Build(s);
			Game g = Game.Instance;
		};
	}

	static void Build(string sScene)
	{
		if (sScene.StartsWith("Battle"))
		{
			Part<Camera>(null, "Main Camera").tag = "MainCamera";
			Part<CrowdControl>(null, "Crowd");
		}
		else if (sScene.StartsWith("MiniGames"))
		{
			Part<Camera>(null, "Main Camera").tag = "MainCamera";
			BuildMiniGames(Node(null, "MiniGames"));
		}
	}

	// MiniGames holds JogRoot/JogGame, JumpRoot/JumpGame and PunchRoot/PunchGame with the parts their components read.
	static void BuildMiniGames(GameObject theRoot)
	{
		GameObject g = Node(Node(theRoot, "JogRoot"), "JogGame");
		Jogging theJog = g.AddComponent<Jogging>();
		theJog.Treadmill = Part<MeshRenderer>(g, "Treadmill");
		theJog.Backdrop = Part<MeshRenderer>(g, "Backdrop");
		theJog.BackRoller = Part<MeshRenderer>(g, "BackRoller");
		theJog.Anims = new Animation[0];
		theJog.Cams = Points(g, "Cam", 4);
		theJog.Targets = Enumerable.Range(0, 4).Select(i => Anim(Node(g, "Target" + i), i < 2 ? "TargetTop" : "TargetBottom").gameObject).ToArray();
		theJog.PosFxHit = Points(g, "PosFxHit", 4);
		theJog.FxPlus = Part<ParticleEmitter>(g, "FxPlus");
		theJog.FxRingHit = Part<ParticleEmitter>(g, "FxRingHit");
		theJog.PauseCutscene = Cut(g);

		g = Node(Node(theRoot, "JumpRoot"), "JumpGame");
		JumpRope theJump = g.AddComponent<JumpRope>();
		theJump.Cams = Points(g, "Cam", 4);
		theJump.RopeAnim = Anim(Node(g, "Rope"), "Rope");
		theJump.RopeIdle = Node(g, "RopeIdle");
		theJump.PauseCutscene = Cut(g);

		g = Node(Node(theRoot, "PunchRoot"), "PunchGame");
		PunchingBag theBag = g.AddComponent<PunchingBag>();
		theBag.Cams = Points(g, "Cam", 4);
		theBag.Bag = Part<Rigidbody>(g, "Bag");
		theBag.FxPlus1 = Part<ParticleSystem>(g, "FxPlus1");
		theBag.FxPlus3 = Part<ParticleSystem>(g, "FxPlus3");
		theBag.PauseCutscene = Cut(g);
	}

	static GameObject Node(GameObject theParent, string sName)
	{
		GameObject g = new GameObject(sName);
		if (theParent) g.transform.parent = theParent.transform;
		return g;
	}

	static T Part<T>(GameObject theParent, string sName) where T : Component { return Node(theParent, sName).AddComponent<T>(); }

	static Transform[] Points(GameObject theParent, string sName, int n) { return Enumerable.Range(0, n).Select(i => Node(theParent, sName + i).transform).ToArray(); }

	static Animation Anim(GameObject theObject, string sClip)
	{
		theObject.active = false;
		Animation a = theObject.AddComponent<Animation>();
		a.clip = new AnimationClip { name = sClip, length = 1f };
		theObject.active = true;
		return a;
	}

	static CutScene Cut(GameObject theParent)
	{
		CutScene c = Part<CutScene>(theParent, "PauseCutscene");
		c.CamCuts = new CamCut[0];
		return c;
	}
}
