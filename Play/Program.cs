// The start program: runs the game headless on the engine stand-in from the scene named (default MainMenu) and reads
// commands from standard input (see README)
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

static class Program
{
	/// <summary>
	/// Setup order matters: the server URL is set and the scene hook installed before the first
	/// scene loads, so that scene is built and any requests it makes go to the local server.
	/// </summary>
	static void Main(string[] theArgs)
	{
		EngineHost.PrefsFolder = Directory.GetCurrentDirectory();
		WebAPI.sServerUrl = LocalServer.Start().Url;
		Scenes.Hook();
		EngineHost.LoadScene(theArgs.Length > 0 ? theArgs[0] : "MainMenu");
		EngineHost.Seconds(0.5f);
		PrintScreen();
		string sLine;
		while ((sLine = Console.ReadLine()) != null)
		{
			// The line splits at its first space only, so "type hello world" gives the command
			// "type" and the argument "hello world".
			string[] theParts = sLine.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (theParts.Length == 0) continue;
			string sCommand = theParts[0], sArgument = theParts.Length > 1 ? theParts[1] : "";
			if (sCommand == "quit") return;
			try
			{
				// Run returns false for an unknown command or a goji subcommand it cannot use, and
				// the usage line is printed.
				if (!Run(sCommand, sArgument)) Console.WriteLine("? tap NAME | key KEY | type TEXT | goji connect|disconnect|intensity N|step|press N [N] | wait SECONDS | screen | quit");
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
			{
				Console.WriteLine("? " + e.Message);
			}
			// A wait has already advanced time by its own amount, so the usual half second of
			// settling is skipped for it.
			if (sCommand != "wait") EngineHost.Seconds(0.5f);
			// An HttpRequest destroys its own object once its reply is handled, so frames run
			// until none is left. The sleep gives the local server's thread time to answer.
			while (UnityEngine.Object.FindObjectsOfType(typeof(Obderex.NetUtils.HttpRequest)).Length > 0) { System.Threading.Thread.Sleep(5); EngineHost.Frame(); }
			PrintScreen();
		}
	}

	static bool Run(string sCommand, string sArgument)
	{
		switch (sCommand)
		{
			case "tap":
				GameObject theObject = GameObject.Find(sArgument);
				if (theObject == null) Console.WriteLine("no active object " + sArgument);
				else EngineHost.Tap(theObject);
				// A name with no match is reported but still counts as known, so the usage line is
				// not printed.
				return true;
			// Key names match without regard to case, so "key escape" gives KeyCode.Escape.
			case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), sArgument, true)); return true;
			case "type": EngineHost.Type(sArgument); return true;
			case "wait": EngineHost.Seconds(float.Parse(sArgument, CultureInfo.InvariantCulture)); return true;
			// Does nothing, because the screen is printed after every command anyway.
			case "screen": return true;
			case "goji": return Goji(sArgument.Split(' ', StringSplitOptions.RemoveEmptyEntries));
		}
		return false;
	}

	static bool Goji(string[] theArgs)
	{
		string sWhat = theArgs.Length > 0 ? theArgs[0] : "";
		// Every word after the first is parsed as a number before the subcommand is checked. So
		// "goji connect x" fails with a FormatException even though connect takes no numbers.
		int[] theNumbers = theArgs.Skip(1).Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();
		if (sWhat == "connect") BGDevice.Connect();
		else if (sWhat == "disconnect") BGDevice.Disconnect();
		else if (sWhat == "intensity" && theNumbers.Length == 1) BGDevice.SetIntensity(theNumbers[0]);
		else if (sWhat == "step") BGDevice.Step();
		else if (sWhat == "press" && theNumbers.Length > 0)
		{
			// The buttons are held for 0.1 s of game time and then released, so code that polls
			// GetButton sees them down during that time.
			BGDevice.SetButtons(true, theNumbers);
			EngineHost.Seconds(0.1f);
			BGDevice.SetButtons(false, theNumbers);
		}
		else return false;
		return true;
	}

	/// <summary>
	/// Prints the scene name with the game time, the children of FormContainer, every TextMesh
	/// whose renderer is missing or enabled, and every ObderexUIButton.
	/// </summary>
	static void PrintScreen()
	{
		Console.WriteLine("== " + Application.loadedLevelName + " @ " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s");
		GameObject theContainer = GameObject.Find("FormContainer");
		if (theContainer != null)
			Console.WriteLine("forms: " + string.Join(", ", theContainer.transform.Cast<Transform>().Select(t => t.name)));
		foreach (TextMesh theText in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)).Cast<TextMesh>())
			if (theText.renderer == null || theText.renderer.enabled)
				Console.WriteLine("text " + theText.name + ": " + (theText.text ?? "").Replace("\n", " | "));
		Console.WriteLine("buttons: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType(typeof(ObderexUIButton)).Select(b => b.name)));
		// For each RythmGame, notes are children named RythmNote… that have no DestroyMe, sorted
		// by x offset from PtHit. The kind is the character after the nine-letter prefix, so
		// "RythmNoteL" at x 3.5 with PtHit at 1.0 prints "L 2.5".
		foreach (RythmGame theGame in UnityEngine.Object.FindObjectsOfType(typeof(RythmGame)).Cast<RythmGame>())
			Console.WriteLine("notes: " + string.Join(", ", theGame.transform.Cast<Transform>()
				.Where(t => t.name.StartsWith("RythmNote") && t.GetComponent<DestroyMe>() == null)
				.Select(t => new { sKind = t.name.Substring(9, 1), fDistance = t.position.x - theGame.PtHit.position.x })
				.OrderBy(n => n.fDistance).Select(n => n.sKind + " " + n.fDistance.ToString("0.0", CultureInfo.InvariantCulture))));
	}
}
