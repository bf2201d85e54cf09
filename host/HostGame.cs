using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>
/// The settings of a run: where the save and cache live, where the content is served from, the
/// random seed, the system language and whether the game services refuse the sign-in.
/// </summary>
public class HostSettings
{
	public string DataPath;
	public string ContentUri;
	public int Seed = 1;
	public SystemLanguage Language = SystemLanguage.English;
	public bool RefuseSignIn;
}

/// <summary>
/// Plays the part of the Unity player: sets the engine up, registers every scene and prefab,
/// loads "Logo", then runs the typed commands.
/// </summary>
public static class HostGame
{
	private static readonly StringBuilder output = new StringBuilder();
	private static readonly HashSet<int> fingers = new HashSet<int>();
	private static Dictionary<FieldInfo, object> firstStatics;

	/// <summary>
	/// Starts the game afresh with these settings.
	/// </summary>
	public static void Setup(HostSettings settings)
	{
		Engine.Reset();
		RestartStatics();
		Engine.Log -= Print;
		Engine.Log += Print;
		fingers.Clear();
		Engine.PersistentDataPath = settings.DataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
		// Screenshots go to the MyPictures folder, which follows XDG_PICTURES_DIR: here, the data folder's.
		string pictures = Path.Combine(Engine.PersistentDataPath, "Pictures");
		Directory.CreateDirectory(pictures);
		Environment.SetEnvironmentVariable("XDG_PICTURES_DIR", pictures);
		Engine.SystemLanguage = settings.Language;
		UnityEngine.Random.InitState(settings.Seed);
		UM_GameServiceManager.RefuseSignIn = settings.RefuseSignIn;

		string contentUri = settings.ContentUri ?? DefaultContentUri();
		if(!contentUri.Contains("://"))
			contentUri = new Uri(Path.GetFullPath(contentUri)).AbsoluteUri;
		StartScenes.Register(contentUri.EndsWith("/") ? contentUri : contentUri + "/");
		MenuPrefabs.Register();
		FightScenes.Register();
		TrainingScenes.Register();
		Engine.LoadScene("Logo");
	}

	/// <summary>
	/// A start is a new process: the game's static fields (its `me` references, gesture flags and
	/// static events) go back to the values they had at the first start.
	/// </summary>
	private static void RestartStatics()
	{
		var fields = typeof(GameManager).Assembly.GetTypes()
			.Where(type => !type.ContainsGenericParameters)
			.SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			.Where(field => !field.IsLiteral && !field.IsInitOnly);
		if(firstStatics == null)
			firstStatics = fields.ToDictionary(field => field, field => field.GetValue(null));
		else
			foreach(var first in firstStatics)
				first.Key.SetValue(null, first.Value);
	}

	/// <summary>
	/// Runs one command and returns what it printed, after the engine's log lines since the last
	/// command.
	/// </summary>
	public static string Execute(string command)
	{
		string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try
		{
			if(words.Length > 0)
				Run(words[0], words.Skip(1).ToArray(), command.Trim());
		}
		catch(Exception exception)
		{
			Print("error: " + (exception is TargetInvocationException ? exception.InnerException : exception).Message);
		}
		string text = output.ToString();
		output.Clear();
		return text;
	}

	private static void Run(string name, string[] args, string line)
	{
		switch(name)
		{
			case "wait":
				Engine.Run(Number(args[0]));
				break;
			case "touch":
				fingers.Add(int.Parse(args[0]));
				Engine.Touch(int.Parse(args[0]), new Vector2(Number(args[1]), Number(args[2])));
				break;
			case "lift":
				fingers.Remove(int.Parse(args[0]));
				Engine.Lift(int.Parse(args[0]));
				break;
			case "tap":
				Swipe(Number(args[0]), Number(args[1]), Number(args[0]), Number(args[1]), 1);
				break;
			case "swipe":
				Swipe(Number(args[0]), Number(args[1]), Number(args[2]), Number(args[3]), 15);
				break;
			case "press":
				Press(args[0], args.Skip(1).ToArray());
				break;
			case "type":
				Build.Get<TextMeshProUGUI>(Live(typeof(CharacterNamePopup)), "inputFieldText").text = line.Substring(4).Trim();
				break;
			case "ad":
				AdStandIn.End((ShowResult)Enum.Parse(typeof(ShowResult), args[0], true));
				break;
			case "show":
				Show();
				break;
			case "quit":
				Print("bye");
				break;
			default:
				Print("unknown command: " + name);
				break;
		}
	}

	private static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A free finger touches down, moves to the end point over that many frames, and lifts; the
	/// finger is seen ending on the next frame and gone on the one after.
	/// </summary>
	private static void Swipe(float x1, float y1, float x2, float y2, int frames)
	{
		int finger = 0;
		while(fingers.Contains(finger))
			finger++;
		Engine.Touch(finger, new Vector2(x1, y1));
		for(int i = 1; i <= frames; i++)
		{
			Engine.Frame();
			Engine.Touch(finger, Vector2.Lerp(new Vector2(x1, y1), new Vector2(x2, y2), (float)i / frames));
		}
		Engine.Lift(finger);
		Engine.Frame();
		Engine.Frame();
	}

	/// <summary>
	/// Calls Type.Method as a button wired to it would: on the live object of that type (for a
	/// popup, the open one; for a manager not made yet, its Instance), or on none for a static method.
	/// A GameObject argument is the active object of that name (the button that was pressed);
	/// Type[N] picks the N-th active object of that type.
	/// </summary>
	private static void Press(string target, string[] args)
	{
		int dot = target.LastIndexOf('.');
		Match indexed = Regex.Match(target.Substring(0, dot), @"^(.+)\[(\d+)\]$");
		string typeName = indexed.Success ? indexed.Groups[1].Value : target.Substring(0, dot);
		Type type = typeof(GameManager).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName || t.FullName == typeName)
			?? throw new ArgumentException("no type " + typeName);
		MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy)
			.FirstOrDefault(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == args.Length)
			?? throw new ArgumentException("no method " + target);
		// Type[N].Method: the N-th of the active objects of that type, as one of several alike buttons.
		object instance = method.IsStatic ? null : indexed.Success ? Engine.AllObjects().Where(o => o.activeInHierarchy).Select(o => o.GetComponent(type)).Where(c => c != null).ElementAt(int.Parse(indexed.Groups[2].Value))
			: Live(type)
			?? type.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy)?.GetValue(null)
			?? throw new ArgumentException("no live " + type.Name);
		ParameterInfo[] parameters = method.GetParameters();
		object[] values = new object[args.Length];
		for(int i = 0; i < args.Length; i++)
		{
			Type parameter = parameters[i].ParameterType;
			values[i] = parameter == typeof(GameObject) ? Engine.AllObjects().Last(o => o.name == args[i] && o.activeInHierarchy)
				: parameter.IsEnum ? Enum.Parse(parameter, args[i], true) : Convert.ChangeType(args[i], parameter, CultureInfo.InvariantCulture);
		}
		object result = method.Invoke(instance, values);
		if(method.ReturnType != typeof(void) && !(result is System.Collections.IEnumerator))
			Print(target + " -> " + result);
	}

	/// <summary>
	/// The live component of that type: for a popup the newest one still open, else the first on
	/// an active object, else the first on an inactive one.
	/// </summary>
	private static Component Live(Type type)
	{
		List<Component> found = Engine.AllObjects().Select(o => o.GetComponent(type)).Where(c => c != null).ToList();
		if(typeof(Popup).IsAssignableFrom(type))
			return found.LastOrDefault(c => c.gameObject.activeInHierarchy && c.GetComponent<CanvasGroup>().interactable);
		return found.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? found.FirstOrDefault();
	}

	/// <summary>
	/// Prints the scene, the current screen, the open popups and every visible label.
	/// </summary>
	private static void Show()
	{
		List<GameObject> active = Engine.AllObjects().Where(o => o.activeInHierarchy).ToList();
		ScreenManager screens = active.Select(o => o.GetComponent<ScreenManager>()).FirstOrDefault(c => c != null);
		Print("scene: " + Engine.ActiveScene);
		Print("screen: " + (screens != null && screens.CurrentScreen != null ? screens.CurrentScreen.GetType().Name : "-"));
		Print("popups: " + string.Join(", ", active.Select(o => o.GetComponent<Popup>()).Where(p => p != null && p.GetComponent<CanvasGroup>().interactable).Select(p => p.GetType().Name)));
		foreach(GameObject gameObject in active)
		{
			TextMeshProUGUI label = gameObject.GetComponent<TextMeshProUGUI>();
			Text text = gameObject.GetComponent<Text>();
			string value = label != null && label.enabled && label.color.a > 0f ? label.text : text != null && text.enabled && text.color.a > 0f ? text.text : null;
			value = Regex.Replace(value ?? "", "<[^>]*>", "").Trim();
			if(value.Length > 0 && !Faded(gameObject.transform))
				Print("  " + gameObject.name + ": " + value);
		}
	}

	/// <summary>
	/// Whether a CanvasGroup at or above this object hides it (alpha 0), as the shop's unchosen
	/// categories are.
	/// </summary>
	private static bool Faded(Transform transform)
	{
		for(; transform != null; transform = transform.parent)
		{
			CanvasGroup group = transform.GetComponent<CanvasGroup>();
			if(group != null && group.alpha <= 0f)
				return true;
		}
		return false;
	}

	private static void Print(string line)
	{
		output.AppendLine(line);
	}

	/// <summary>
	/// The file:// URI of the repository's content folder, found beside Boxing.sln above the
	/// program, the current directory or this source file (for builds kept outside the repository).
	/// </summary>
	public static string DefaultContentUri([CallerFilePath] string source = "")
	{
		foreach(string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory(), Path.GetDirectoryName(source) })
		{
			for(DirectoryInfo folder = new DirectoryInfo(start); folder != null; folder = folder.Parent)
			{
				if(File.Exists(Path.Combine(folder.FullName, "Boxing.sln")))
					return new Uri(Path.Combine(folder.FullName, "content") + "/").AbsoluteUri;
			}
		}
		throw new DirectoryNotFoundException("No Boxing.sln above " + AppContext.BaseDirectory + "; set --content.");
	}
}
