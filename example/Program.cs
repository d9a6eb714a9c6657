/*
 * Builds the scene without a fresh install, starts it, then reads one command per line from
 * standard input. Each command drives the scene, a dialog, an ad, input, a push message or the
 * application, and most then run one frame. A failing command prints its error instead of ending
 * the loop. After each line the scene summary is printed, but only if it differs from the previous
 * one.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the host's part: builds the game's scene, runs its frames and turns the player's typed
/// commands (one a line) into what the player or the device does. After each command it prints what
/// changed. Options: --platform Android|IPhonePlayer (default: the desktop player), --online.
/// </summary>
public static class Program
{
	private const string Help = "commands: click <GUICallbacks handler> [slot], answer yes|no, ad close|skip, key escape, app pause, app resume, crash, wait <seconds>, push <text>, state, quit";

	public static int Main(string[] args)
	{
		RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		// An unknown or missing platform name throws here, outside the command loop, and ends the
		// program.
		int option = Array.IndexOf(args, "--platform");
		if (option >= 0)
			platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[option + 1]);
		GameScene scene = GameScene.Build(platform, args.Contains("--online"), false);
		scene.Start();
		Console.WriteLine(Help);
		Console.WriteLine(scene.State());

		string seen = scene.Summary();
		string line;
		while (!Engine.quitting && (line = Console.ReadLine()) != null)
		{
			// The first word is the command and the trimmed rest is its argument. For example,
			// "click OnClickPack 2" gives handler OnClickPack and slot 2.
			string[] words = line.Trim().Split(' ', 2);
			string argument = words.Length > 1 ? words[1].Trim() : "";
			try
			{
				switch (words[0])
				{
					case "click":
						string[] click = argument.Split(' ');
						scene.Click(click[0], click.Length > 1 ? int.Parse(click[1]) : 0);
						break;
					case "answer":
						Dialog.Answer(argument == "yes");
						scene.Frame();
						break;
					case "ad":
						GoogleMobileAds.Api.AdScreen.Close(argument != "skip");
						scene.Frame();
						break;
					case "key":
						Input.keysUp.Add(KeyCode.Escape);
						scene.Frame();
						break;
					case "app":
						Engine.ApplicationPause(argument == "pause");
						scene.Frame();
						break;
					case "crash":
						scene.Crash();
						scene.Frame();
						break;
					case "wait":
						scene.Wait(float.Parse(argument, CultureInfo.InvariantCulture));
						break;
					case "push":
						Parse.ParsePush.Receive(argument);
						break;
					case "state":
						Console.WriteLine(scene.State());
						break;
					case "quit":
						Engine.ApplicationQuit();
						break;
					case "":
						break;
					default:
						Console.WriteLine(Help);
						break;
				}
			}
			catch (Exception e)
			{
				// Handlers invoked through reflection throw wrapped exceptions, so the inner
				// message is the one printed.
				Console.WriteLine("? " + (e.InnerException ?? e).Message);
			}
			string now = scene.Summary();
			if (now != seen)
				Console.WriteLine(now);
			seen = now;
		}
		return 0;
	}
}
