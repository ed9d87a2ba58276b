/*
 * Plays game audio on a fixed bank of AudioSources, one per eChannels value. The bank is created
 * lazily under a "Sound" GameObject the first time any method asks for a channel. Callers name a
 * sound by eSoundID, and TheSounds maps it to a Resources path, a default volume and a pitch. The
 * PlaySound overloads all funnel into the one taking a volume, which configures and starts the
 * channel. Channels split into a music category and an FX category for muting. FadeInThenOut only
 * records a Fade for a channel. The Sound component attached at creation advances that fade each
 * frame in Update, and a new PlaySound on the same channel cancels it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sound : MonoBehaviour
{
	#region Enums And Types
	/// <summary>
	/// Every value except eSoundID_NULL has an entry in TheSounds. The PlaySound overloads index
	/// that table directly, so an id without an entry throws KeyNotFoundException.
	/// </summary>
	public enum eSoundID
	{
		eSoundID_NULL = 0,
		eMusic,
		eMiniIntro,
		eFightIntro,
		eBrooseThemeMusic,
		eBillThemeMusic,
		eHiggensThemeMusic,
		eMartinThemeMusic,
		eLennyThemeMusic,
		ePeteThemeMusic,
		eIntroPunch,
		eBell,
		eCountDown,
		eRoundTransition,
		eLocalTitle,
		eRegionalTitle,
		eNationalTitle,
		eCrowdIdle,
		eCrowdLoop,
		eCrowdReaction,
		eBlock,
		eKnockoutPunch,
		ePunch_Soft,
		ePunch_Medium,
		ePunch_Heavy,
		ePlayerSoftPunch,
		ePlayerMediumPunch,
		ePlayerHardPunch,
		eSpecialPlayerHit,
		eSHitBroose,
		eSHitBill,
		eSHitHiggens,
		eSHitMartin,
		eSHitLenny,
		eSHitPete,
		ePowerupRecovery,
		eFootsteps,
		eBillFootstep,
		eOpponentFootsteps,
		eWhoosh,
		eRopeWhoosh,
		eRopeSuperWhoosh,
		ePunchbagSuperwhoosh,
		ePunchingBagBag,
		ePunchingBagMeat,
		ePunchingBagShark,
		eTreadmill,
		eTredmillTargetActivate,
		eTredmillTargetHit,
		eMinigameGood,
		eMinigameBad,
		eStar,
		eClick
	}

	/// <summary>
	/// Each value is an index into theChannels and theFades, and nChannels counts the values, so
	/// adding one adds an AudioSource. Only eMusic is in the music category; every other channel is
	/// FX. eGen0 to eGen3 must stay consecutive because FreeGenericChannel steps through them with
	/// ++.
	/// </summary>
	public enum eChannels
	{
		eMusic = 0,
		eOneShot,
		eInterruptable,
		eFootSteps,
		eCrowd,
		eGen0,
		eGen1,
		eGen2,
		eGen3
	}

	/// <summary>
	/// Volume becomes AudioSource.volume and fPitchBase becomes AudioSource.pitch when the sound
	/// plays. Every entry in the table uses pitch 1.0.
	/// </summary>
	public class SoundInfo
	{
		public string sPath;
		public float Volume;
		public float fPitchBase;

		public SoundInfo(string sPath, float fVolume, float fPitchBase)
		{
			this.sPath		= sPath;
			this.Volume		= fVolume;
			this.fPitchBase	= fPitchBase;
		}
	}

	/// <summary>
	/// Times are in seconds. fElapsed grows by Time.deltaTime in Update, and fOutTime is the
	/// elapsed time at which the fade out begins.
	/// </summary>
	private class Fade
	{
		public float fFrom, fTo, fFadeTime, fOutTime, fElapsed;
	}
	#endregion

	#region Static Variables
	private const int nCategoryMusic	= 0;
	private const int nCategoryFX		= 1;
	/// <summary>
	/// Nine with the current eChannels values.
	/// </summary>
	private static readonly int nChannels	= System.Enum.GetValues(typeof(eChannels)).Length;

	public static Dictionary<eSoundID, SoundInfo> TheSounds = new Dictionary<eSoundID, SoundInfo>()
	{
		{ eSoundID.eMusic,					new SoundInfo("Sounds/Music/MainTheme",				0.6f, 1.0f) },
		{ eSoundID.eMiniIntro,				new SoundInfo("Sounds/Music/MiniGameIntro",			0.6f, 1.0f) },
		{ eSoundID.eFightIntro,				new SoundInfo("Sounds/Music/FightIntro",			0.6f, 1.0f) },
		{ eSoundID.eBrooseThemeMusic,		new SoundInfo("Sounds/Music/BrooseTheme",			0.5f, 1.0f) },
		{ eSoundID.eBillThemeMusic,			new SoundInfo("Sounds/Music/BillTheme",				0.5f, 1.0f) },
		{ eSoundID.eHiggensThemeMusic,		new SoundInfo("Sounds/Music/HigginsTheme",			0.5f, 1.0f) },
		{ eSoundID.eMartinThemeMusic,		new SoundInfo("Sounds/Music/MartinTheme",			0.5f, 1.0f) },
		{ eSoundID.eLennyThemeMusic,		new SoundInfo("Sounds/Music/LennyTheme",			0.5f, 1.0f) },
		{ eSoundID.ePeteThemeMusic,			new SoundInfo("Sounds/Music/PeteTheme",				0.5f, 1.0f) },
		{ eSoundID.eIntroPunch,				new SoundInfo("Sounds/FX/IntroPunch",				1.0f, 1.0f) },
		{ eSoundID.eBell,					new SoundInfo("Sounds/FX/Bell",						1.0f, 1.0f) },
		{ eSoundID.eCountDown,				new SoundInfo("Sounds/FX/CountDown",				1.0f, 1.0f) },
		{ eSoundID.eRoundTransition,		new SoundInfo("Sounds/FX/RoundTransition",			0.8f, 1.0f) },
		{ eSoundID.eLocalTitle,				new SoundInfo("Sounds/VO/LocalTitle",				1.0f, 1.0f) },
		{ eSoundID.eRegionalTitle,			new SoundInfo("Sounds/VO/RegionalTitle",			1.0f, 1.0f) },
		{ eSoundID.eNationalTitle,			new SoundInfo("Sounds/VO/NationalTitle",			1.0f, 1.0f) },
		{ eSoundID.eCrowdIdle,				new SoundInfo("Sounds/Crowd/CrowdIdle",				0.4f, 1.0f) },
		{ eSoundID.eCrowdLoop,				new SoundInfo("Sounds/Crowd/CrowdLoop",				0.5f, 1.0f) },
		{ eSoundID.eCrowdReaction,			new SoundInfo("Sounds/Crowd/CrowdReaction",			0.6f, 1.0f) },
		{ eSoundID.eBlock,					new SoundInfo("Sounds/FX/Block",					0.8f, 1.0f) },
		{ eSoundID.eKnockoutPunch,			new SoundInfo("Sounds/FX/KnockoutPunch",			1.0f, 1.0f) },
		{ eSoundID.ePunch_Soft,				new SoundInfo("Sounds/FX/PunchSoft",				0.7f, 1.0f) },
		{ eSoundID.ePunch_Medium,			new SoundInfo("Sounds/FX/PunchMedium",				0.8f, 1.0f) },
		{ eSoundID.ePunch_Heavy,			new SoundInfo("Sounds/FX/PunchHeavy",				0.9f, 1.0f) },
		{ eSoundID.ePlayerSoftPunch,		new SoundInfo("Sounds/FX/PlayerPunchSoft",			0.7f, 1.0f) },
		{ eSoundID.ePlayerMediumPunch,		new SoundInfo("Sounds/FX/PlayerPunchMedium",		0.8f, 1.0f) },
		{ eSoundID.ePlayerHardPunch,		new SoundInfo("Sounds/FX/PlayerPunchHard",			0.9f, 1.0f) },
		{ eSoundID.eSpecialPlayerHit,		new SoundInfo("Sounds/FX/SpecialPlayerHit",			1.0f, 1.0f) },
		{ eSoundID.eSHitBroose,				new SoundInfo("Sounds/FX/SpecialHitBroose",			1.0f, 1.0f) },
		{ eSoundID.eSHitBill,				new SoundInfo("Sounds/FX/SpecialHitBill",			1.0f, 1.0f) },
		{ eSoundID.eSHitHiggens,			new SoundInfo("Sounds/FX/SpecialHitHiggins",		1.0f, 1.0f) },
		{ eSoundID.eSHitMartin,				new SoundInfo("Sounds/FX/SpecialHitMartin",			1.0f, 1.0f) },
		{ eSoundID.eSHitLenny,				new SoundInfo("Sounds/FX/SpecialHitLenny",			1.0f, 1.0f) },
		{ eSoundID.eSHitPete,				new SoundInfo("Sounds/FX/SpecialHitPete",			1.0f, 1.0f) },
		{ eSoundID.ePowerupRecovery,		new SoundInfo("Sounds/FX/PowerupRecovery",			0.8f, 1.0f) },
		{ eSoundID.eFootsteps,				new SoundInfo("Sounds/FX/Footsteps",				0.4f, 1.0f) },
		{ eSoundID.eBillFootstep,			new SoundInfo("Sounds/FX/BillFootstep",				0.5f, 1.0f) },
		{ eSoundID.eOpponentFootsteps,		new SoundInfo("Sounds/FX/OpponentFootsteps",		0.4f, 1.0f) },
		{ eSoundID.eWhoosh,					new SoundInfo("Sounds/FX/Whoosh",					0.6f, 1.0f) },
		{ eSoundID.eRopeWhoosh,				new SoundInfo("Sounds/FX/RopeWhoosh",				0.6f, 1.0f) },
		{ eSoundID.eRopeSuperWhoosh,		new SoundInfo("Sounds/FX/RopeSuperWhoosh",			0.8f, 1.0f) },
		{ eSoundID.ePunchbagSuperwhoosh,	new SoundInfo("Sounds/FX/PunchbagSuperWhoosh",		0.8f, 1.0f) },
		{ eSoundID.ePunchingBagBag,			new SoundInfo("Sounds/FX/PunchingBagBag",			0.8f, 1.0f) },
		{ eSoundID.ePunchingBagMeat,		new SoundInfo("Sounds/FX/PunchingBagMeat",			0.8f, 1.0f) },
		{ eSoundID.ePunchingBagShark,		new SoundInfo("Sounds/FX/PunchingBagShark",			0.8f, 1.0f) },
		{ eSoundID.eTreadmill,				new SoundInfo("Sounds/FX/Treadmill",				0.5f, 1.0f) },
		{ eSoundID.eTredmillTargetActivate,	new SoundInfo("Sounds/FX/TreadmillTargetActivate",	0.8f, 1.0f) },
		{ eSoundID.eTredmillTargetHit,		new SoundInfo("Sounds/FX/TreadmillTargetHit",		0.8f, 1.0f) },
		{ eSoundID.eMinigameGood,			new SoundInfo("Sounds/FX/MinigameGood",				0.8f, 1.0f) },
		{ eSoundID.eMinigameBad,			new SoundInfo("Sounds/FX/MinigameBad",				0.8f, 1.0f) },
		{ eSoundID.eStar,					new SoundInfo("Sounds/FX/Star",						1.0f, 1.0f) },
		{ eSoundID.eClick,					new SoundInfo("Sounds/FX/Click",					1.0f, 1.0f) }
	};

	/// <summary>
	/// These three are created together by CreateChannels. Rebuilding them replaces both arrays,
	/// which drops any pending fades.
	/// </summary>
	private static GameObject	theSoundObject;
	private static AudioSource[]	theChannels;
	private static Fade[]		theFades;
	#endregion

	#region Playing
	public static void PlaySound(eSoundID theID)
	{
		// Uses the first idle channel from eGen0 to eGen3. When all four are busy it falls back to
		// eOneShot, whose current sound is then replaced.
		PlaySound(theID, FreeGenericChannel());
	}

	public static void PlaySound(eSoundID theID, int nChannel)
	{
		// The int is cast without a range check, so it must lie in 0 to nChannels-1, or the
		// channel lookup indexes past the array.
		PlaySound(theID, (eChannels)nChannel);
	}

	public static void PlaySound(eSoundID theID, eChannels theChannel)
	{
		PlaySound(theID, false, theChannel);
	}

	public static void PlaySound(eSoundID theID, bool bLoop, eChannels theChannel)
	{
		// The guard is only here: the overload below indexes TheSounds directly and must not get
		// eSoundID_NULL, which has no entry.
		if (eSoundID.eSoundID_NULL != theID)
		{
			PlaySound(theID, TheSounds[theID].Volume, bLoop, theChannel);
		}
	}

	public static void PlaySound(eSoundID theID, float fVolume, bool bLoop, eChannels theChannel)
	{
		// GetChannel runs first, so theFades exists before it is indexed on the next line.
		AudioSource theSource	= GetChannel(theChannel);
		// Clearing the fade stops Update from overwriting the volume set below with an earlier
		// fade's ramp.
		theFades[(int)theChannel]	= null;
		theSource.clip		= (AudioClip)Resources.Load(TheSounds[theID].sPath, typeof(AudioClip));
		theSource.volume	= fVolume;
		theSource.pitch		= TheSounds[theID].fPitchBase;
		theSource.loop		= bLoop;
		theSource.Play();
	}

	public static void PlayOneShot(eSoundID theID)
	{
		PlaySound(theID, eChannels.eOneShot);
	}

	public static void PlayInterruptableSound(eSoundID theID, eChannels theChannel)
	{
		PlaySound(theID, theChannel);
	}

	public static void StopChannel(eChannels theChannel)
	{
		GetChannel(theChannel).Stop();
	}

	public static void StopGenericSoundLoop(eSoundID theID)
	{
		// The comparison below works because Resources.Load yields the same loaded AudioClip
		// object that PlaySound assigned.
		AudioClip theClip = (AudioClip)Resources.Load(TheSounds[theID].sPath, typeof(AudioClip));
		// Searches every channel, not only the generic ones. A non-looping play of the same clip
		// is left running.
		for (int i = 0; i < nChannels; ++i)
		{
			AudioSource theSource = GetChannel((eChannels)i);
			if (theSource.loop && theSource.clip == theClip)
			{
				theSource.Stop();
			}
		}
	}
	#endregion

	#region Channel Controls
	/// <summary>
	/// nCategory is nCategoryMusic (0) or nCategoryFX (1); any other value matches no channel and
	/// changes nothing. The mute is not written to Settings, so a rebuild of the channels takes the
	/// initial mute from Settings again.
	/// </summary>
	public static void SetCategoryMute(int nCategory, bool bMute)
	{
		for (int i = 0; i < nChannels; ++i)
		{
			if (nCategory == Category((eChannels)i))
			{
				GetChannel((eChannels)i).mute = bMute;
			}
		}
	}

	public static void UpdateChannelVolume(eChannels theChannel, float fVolume)
	{
		// Sets the volume outright. A fade still active on this channel overwrites it on the next
		// Update.
		GetChannel(theChannel).volume = fVolume;
	}

	public static float GetChannelVolume(eChannels theChannel)
	{
		return GetChannel(theChannel).volume;
	}

	public static void UpdateChannelPitch(eChannels theChannel, float fPitch)
	{
		GetChannel(theChannel).pitch = fPitch;
	}

	/// <summary>
	/// Doesn't start playback or change the clip, and the channel is left at volume 0 once the fade
	/// ends. Example: current volume 0.2, fVolume 1, fFadeTime 1, fDuration 5 gives fOutTime 4:
	/// ramp 0.2 to 1 over 0 to 1 s, hold until 4 s, fall to 0 by 5 s. With fDuration 1.5, fOutTime
	/// is max(1, 0.5) = 1, so there is no hold and the fade lasts 2 s.
	/// </summary>
	public static void FadeInThenOut(eChannels theChannel, float fVolume, float fFadeTime, float fDuration)
	{
		Fade theFade		= new Fade();
		theFade.fFrom		= GetChannel(theChannel).volume;
		theFade.fTo			= fVolume;
		theFade.fFadeTime	= fFadeTime;
		theFade.fOutTime	= Mathf.Max(fFadeTime, fDuration - fFadeTime);
		theFades[(int)theChannel] = theFade;
	}

	/// <summary>
	/// Runs on the one Sound component that CreateChannels adds, so fades progress only while that
	/// object exists. Each active fade passes through a ramp-in, a hold and a ramp-out phase.
	/// </summary>
	void Update()
	{
		for (int i = 0; i < theFades.Length; ++i)
		{
			Fade theFade = theFades[i];
			if (null == theFade)
			{
				continue;
			}
			theFade.fElapsed += Time.deltaTime;
			if (theFade.fElapsed < theFade.fFadeTime)
			{
				// Example: fFrom 0.2, fTo 1, fFadeTime 2, fElapsed 0.5 gives t 0.25 and a volume
				// of 0.4.
				theChannels[i].volume = Mathf.Lerp(theFade.fFrom, theFade.fTo, theFade.fElapsed / theFade.fFadeTime);
			}
			else if (theFade.fElapsed < theFade.fOutTime)
			{
				theChannels[i].volume = theFade.fTo;
			}
			else
			{
				// Example: fOutTime 4, fFadeTime 1, fElapsed 4.5 gives t 0.5, so a target of 1
				// becomes 0.5. The slot is freed at 5 s, after which Update skips it.
				theChannels[i].volume = Mathf.Lerp(theFade.fTo, 0.0f, (theFade.fElapsed - theFade.fOutTime) / theFade.fFadeTime);
				if (theFade.fElapsed >= theFade.fOutTime + theFade.fFadeTime)
				{
					theFades[i] = null;
				}
			}
		}
	}
	#endregion

	#region Helper Methods
	private static AudioSource GetChannel(eChannels theChannel)
	{
		// This uses the bool conversion of Unity's Object, so it is also true after the "Sound"
		// object has been destroyed, for example when its scene is unloaded, and the channels are
		// then rebuilt.
		if (!theSoundObject)
		{
			CreateChannels();
		}
		return theChannels[(int)theChannel];
	}

	private static void CreateChannels()
	{
		theSoundObject	= new GameObject("Sound");
		theChannels		= new AudioSource[nChannels];
		theFades		= new Fade[nChannels];
		for (int i = 0; i < nChannels; ++i)
		{
			GameObject theChannelObject			= new GameObject(((eChannels)i).ToString());
			theChannelObject.transform.parent	= theSoundObject.transform;
			theChannels[i]						= theChannelObject.AddComponent<AudioSource>();
			// The initial mute comes from Settings: the music channel follows GetMusic, and all
			// the others follow GetFX.
			theChannels[i].mute					= (nCategoryMusic == Category((eChannels)i)) ? !Settings.Instance.GetMusic : !Settings.Instance.GetFX;
		}
		// This component's Update is what drives theFades.
		theSoundObject.AddComponent<Sound>();
	}

	private static int Category(eChannels theChannel)
	{
		return (eChannels.eMusic == theChannel) ? nCategoryMusic : nCategoryFX;
	}

	private static eChannels FreeGenericChannel()
	{
		for (eChannels theChannel = eChannels.eGen0; theChannel <= eChannels.eGen3; ++theChannel)
		{
			if (!GetChannel(theChannel).isPlaying)
			{
				return theChannel;
			}
		}
		// Used when all four generic channels are playing.
		return eChannels.eOneShot;
	}
	#endregion
}
