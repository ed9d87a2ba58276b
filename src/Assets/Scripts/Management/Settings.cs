/*
 * Exposes player settings as typed properties on a lazily created singleton that holds no state of
 * its own: every read and write goes straight to PlayerPrefs. Boolean settings go through GetBool
 * and SetBool, which store 1 or 0 under "Settings" plus the short key, so GetMusic reads
 * "SettingsMusic". The jogging and boxing-round durations are stored under their full keys with
 * defaults 45 and 90. The jump-rope, punching and between-rounds durations are fixed values with
 * no setter.
 */
using UnityEngine;

public class Settings
{
	#region Private Variables
	private static Settings theInstance = null;
	#endregion

	#region Getters And Setters
	public static Settings Instance
	{
		get
		{
			if (null == theInstance)
			{
				theInstance = new Settings();
			}
			return theInstance;
		}
	}

	public bool GetJogTrainingOnOff				{ get { return GetBool("JogTraining", true); }		set { SetBool("JogTraining", value); } }
	public bool GetJumpTrainingOnOff			{ get { return GetBool("JumpTraining", true); }		set { SetBool("JumpTraining", value); } }
	public bool GetPunchTrainingOnOff			{ get { return GetBool("PunchTraining", true); }	set { SetBool("PunchTraining", value); } }
	public bool GetChampionshipModeStatus		{ get { return GetBool("ChampionshipMode", true); }	set { SetBool("ChampionshipMode", value); } }
	public bool GetJustMiniGames				{ get { return GetBool("JustMiniGames", false); }	set { SetBool("JustMiniGames", value); } }
	public bool GetDisplayControls				{ get { return GetBool("DisplayControls", true); }	set { SetBool("DisplayControls", value); } }
	public bool GetMusic						{ get { return GetBool("Music", true); }			set { SetBool("Music", value); } }
	public bool GetFX							{ get { return GetBool("FX", true); }				set { SetBool("FX", value); } }
	public bool GetAmbient						{ get { return GetBool("Ambient", true); }			set { SetBool("Ambient", value); } }

	public int GetTimeDurationForJogging		{ get { return PlayerPrefs.GetInt("SettingsTimeJogging", 45); }		set { PlayerPrefs.SetInt("SettingsTimeJogging", value); } }
	public int GetTimeDurationForBoxingRound	{ get { return PlayerPrefs.GetInt("SettingsTimeBoxingRound", 90); }	set { PlayerPrefs.SetInt("SettingsTimeBoxingRound", value); } }
	public int GetTimeDurationForJumpRope		{ get { return 45; } }
	public int GetTimeDurationForPunching		{ get { return 45; } }
	public int GetTimeDurationBetweenBoxingRounds	{ get { return 10; } }
	#endregion

	#region Helper Methods
	private static bool GetBool(string sKey, bool bDefault)
	{
		// Only a stored 1 reads as true, so any other stored number, such as 2 or -1, gives false.
		// The default applies only when the key is absent, so a fresh install has jog training on
		// and JustMiniGames off.
		return 1 == PlayerPrefs.GetInt("Settings" + sKey, bDefault ? 1 : 0);
	}

	private static void SetBool(string sKey, bool bValue)
	{
		PlayerPrefs.SetInt("Settings" + sKey, bValue ? 1 : 0);
	}
	#endregion
}
