/*
 * xUnit tests for the audio settings, the store and the fight-setup round time. Several of them
 * restart on the same temporary prefs to check what was saved. Boot rebuilds the engine, drops the
 * Stats and CharacterModel singletons, and loads the main menu for half a second. Audio channels
 * are read as the AudioSource on the Sound/<channel> objects.
 */
using UnityEngine;
using Xunit;
using static TestGame;

public class SettingsSoundStoreTests
{
	public SettingsSoundStoreTests() { Start(); }

	/// <summary>
	/// Restart keeps the prefs folder that Start chose, so a second Boot in the same test reads
	/// what the first one saved.
	/// </summary>
	static void Boot() { Restart(); MainMenu(0.5f); }

	/// <summary>
	/// The enum value's name forms the path, e.g. Sound/eMusic.
	/// </summary>
	static AudioSource Channel(Sound.eChannels c) { return GameObject.Find("Sound/" + c).audio; }

	/// <summary>
	/// Opens Settings directly instead of tapping through the menu, then waits the default 1.1
	/// seconds.
	/// </summary>
	static void OpenSettings() { Open(new GuiFormSettings(Gm, Gm.GuiForm)); }

	[Fact]
	public void MusicOffIsKeptAfterRestart()
	{
		Boot();
		Assert.Equal("MainTheme", Channel(Sound.eChannels.eMusic).clip.name);
		Assert.True(Channel(Sound.eChannels.eMusic).isPlaying);
		Assert.False(Channel(Sound.eChannels.eMusic).mute);
		OpenSettings();
		Tap("MusicBtn");
		// Music off mutes the channel rather than stopping it. After a restart the theme is still
		// playing but muted, while the one-shot channel is not muted.
		Assert.True(Channel(Sound.eChannels.eMusic).mute);

		Boot();
		Assert.False(Settings.Instance.GetMusic);
		Assert.True(Channel(Sound.eChannels.eMusic).isPlaying);
		Assert.True(Channel(Sound.eChannels.eMusic).mute);
		Assert.False(Channel(Sound.eChannels.eOneShot).mute);
		OpenSettings();
		// The button's state children follow the saved value: On is active and Off is absent.
		Assert.True(GameObject.Find("MusicBtn/On").active);
		Assert.Null(GameObject.Find("MusicBtn/Off"));
	}

	[Fact]
	public void SoundButtonMutesEffectsAndCrowdButNotMusic()
	{
		Boot();
		OpenSettings();
		Tap("SoundBtn");
		Assert.False(Settings.Instance.GetFX);
		Assert.False(Settings.Instance.GetAmbient);
		// The bell is played after the tap and still lands on a muted channel. Crowd is muted as
		// well, but music is not.
		Sound.PlayOneShot(Sound.eSoundID.eBell);
		Assert.True(Channel(Sound.eChannels.eOneShot).mute);
		Assert.True(Channel(Sound.eChannels.eCrowd).mute);
		Assert.False(Channel(Sound.eChannels.eMusic).mute);
	}

	[Fact]
	public void StoreItemIsWornAndKeptAfterRestart()
	{
		Boot();
		Open(new GuiFormFightSetup(Gm, Gm.GuiForm));
		Tap("Customize");
		// Customize loads LockerRoom_ENV, and the wait gives the store form time to appear.
		EngineHost.Seconds(1.1f);
		Assert.Equal("LockerRoom_ENV", Application.loadedLevelName);
		Assert.True(Shown("Form_StoreMain"));
		Tap("HairBtn");
		Assert.True(Shown("Form_StoreSub"));
		Tap("Item2");
		// Hair Item2 is stored as mesh "_:_:Bowl", and after the restart its texture also reads
		// "Bowl".
		Assert.Equal("_:_:Bowl", CharacterModel.Instance.GetCharacterStructure().theBodyStructureMesh["Hair"]);
		Tap("BackBtn");
		Assert.True(Shown("Form_StoreMain"));
		Tap("BackBtn");
		// Two backs leave the store and return to the main menu scene, with the fight setup form
		// shown again.
		EngineHost.Seconds(1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(Shown("Form_FightSetup"));

		Boot();
		Assert.Equal("_:_:Bowl", CharacterModel.Instance.GetCharacterStructure().theBodyStructureMesh["Hair"]);
		Assert.Equal("Bowl", CharacterModel.Instance.GetCharacterStructure().theBodyStructureTexture["Hair"]);
	}

	[Fact]
	public void FemaleStoreOffersHerOwnHairAndNoMoustache_AndNamesThePickedItem()
	{
		Boot();
		Game.Instance.LoadLevel(Game.eScene.Store);
		EngineHost.Seconds(1.1f);
		// The store's own Gender button switches to female. The moustache button then disappears,
		// and only Item1 to Item5 exist in the hair list.
		Tap("Gender");
		Assert.Equal(CharacterModel.eGender.Female, CharacterModel.Instance.GetGender());
		Assert.Null(GameObject.Find("MustacheLeftBtn"));
		Tap("HairBtn");
		for (int i = 1; i <= 9; ++i)
			Assert.Equal(i <= 5, GameObject.Find("ItemsList/Item" + i) != null);
		Tap("Item3");
		Assert.Equal("_:_:PiggyTails", CharacterModel.Instance.GetCharacterStructure().theBodyStructureMesh["Hair"]);
		Assert.Equal("Piggy Tails", Text("ItemName"));
		Assert.Equal("Cute until the \nbell rings.", Text("ItemDescription"));
	}

	[Fact]
	public void FightSetupRoundTimeStaysWithinItsBounds()
	{
		Boot();
		Open(new GuiFormFightSetup(Gm, Gm.GuiForm));
		// Round time starts at 90 seconds (1:30), and TimeRight is tapped until it disappears at
		// the 300-second upper bound.
		Assert.Equal("Time    1:30", Text("txtTimeChange"));
		while (GameObject.Find("TimeRight") != null) Tap("TimeRight");
		Assert.Equal(300, Settings.Instance.GetTimeDurationForBoxingRound);
		Assert.Equal("Time    5:00", Text("txtTimeChange"));

		Boot();
		Open(new GuiFormFightSetup(Gm, Gm.GuiForm));
		// The saved 300 seconds is kept, so TimeRight is already gone, and TimeLeft goes down to
		// the 30-second lower bound.
		Assert.Null(GameObject.Find("TimeRight"));
		while (GameObject.Find("TimeLeft") != null) Tap("TimeLeft");
		Assert.Equal(30, Settings.Instance.GetTimeDurationForBoxingRound);
		Assert.Equal("Time    0:30", Text("txtTimeChange"));
	}

	[Fact]
	public void CrowdCheerFadesInThenOut()
	{
		Boot();
		Sound.PlaySound(Sound.eSoundID.eCrowdLoop, 0.0f, true, Sound.eChannels.eGen1);
		// The volume is between 0.05 and 0.55 at 0.1 seconds, reaches 0.6 at 0.5 seconds, and is
		// back to 0 at 1.1 seconds while the loop keeps playing.
		Sound.FadeInThenOut(Sound.eChannels.eGen1, 0.6f, 0.2f, 1.0f);
		EngineHost.Seconds(0.1f);
		float fMid = Channel(Sound.eChannels.eGen1).volume;
		Assert.InRange(fMid, 0.05f, 0.55f);
		EngineHost.Seconds(0.4f);
		Assert.Equal(0.6f, Channel(Sound.eChannels.eGen1).volume, 3);
		EngineHost.Seconds(0.6f);
		Assert.Equal(0.0f, Channel(Sound.eChannels.eGen1).volume, 3);
		Assert.True(Channel(Sound.eChannels.eGen1).isPlaying);
	}

	[Fact]
	public void StoppingAGenericLoopStopsOnlyThatSound()
	{
		Boot();
		Sound.PlaySound(Sound.eSoundID.eTreadmill, true, Sound.eChannels.eGen0);
		// Stopping the music loop stops only the music channel, and the treadmill loop on eGen0
		// keeps playing.
		Sound.StopGenericSoundLoop(Sound.eSoundID.eMusic);
		Assert.False(Channel(Sound.eChannels.eMusic).isPlaying);
		Assert.True(Channel(Sound.eChannels.eGen0).isPlaying);
	}
}
