using System;
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>
/// `dotnet run --project host [--data DIR] [--content URI] [--seed N] [--language English|Spanish]
/// [--platform Android|IPhonePlayer|OSXPlayer] [--refuse-signin]`: starts the game and runs the
/// commands read from standard input, one a line, until `quit`, the end of the input or
/// Application.Quit. Each option may come from the environment instead: BOXING_DATA,
/// BOXING_CONTENT_URI, BOXING_SEED, BOXING_LANGUAGE, BOXING_PLATFORM, BOXING_SIGNIN_REFUSE=1.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		var settings = new HostSettings
		{
			DataPath = Option(args, "--data", "BOXING_DATA"),
			ContentUri = Option(args, "--content", "BOXING_CONTENT_URI"),
			RefuseSignIn = Array.IndexOf(args, "--refuse-signin") >= 0 || Environment.GetEnvironmentVariable("BOXING_SIGNIN_REFUSE") == "1",
		};
		string seed = Option(args, "--seed", "BOXING_SEED");
		if(seed != null)
			settings.Seed = int.Parse(seed);
		string language = Option(args, "--language", "BOXING_LANGUAGE");
		if(language != null)
			settings.Language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), language, true);
		string platform = Option(args, "--platform", "BOXING_PLATFORM");
		if(platform != null)
			settings.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), platform, true);

		HostGame.Setup(settings);
		Console.Write(HostGame.Execute(""));
		string line;
		while(!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			Console.Write(HostGame.Execute(line));
			if(line.Trim() == "quit")
				break;
		}
	}

	private static string Option(string[] args, string name, string variable)
	{
		int index = Array.IndexOf(args, name);
		return index >= 0 && index + 1 < args.Length ? args[index + 1] : Environment.GetEnvironmentVariable(variable);
	}
}
