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
/// random seed, the system language, the platform and whether the game services refuse the sign-in.
/// </summary>
public class HostSettings
{
	public string DataPath;
	public string ContentUri;
	public int Seed = 1;
	public SystemLanguage Language = SystemLanguage.English;
	public RuntimePlatform Platform = RuntimePlatform.Android;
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
		Engine.Platform = settings.Platform;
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
				Component namePopup = Live(typeof(CharacterNamePopup));
				if(namePopup == null)
					throw new InvalidOperationException("no name field is shown to type into");
				Build.Get<TextMeshProUGUI>(namePopup, "inputFieldText").text = line.Substring(4).Trim();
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
	/// Clicks the button wired to Type.Method with those arguments, as a player does: one that is
	/// active, interactable (its own flag and every CanvasGroup above it) and not covered by an open
	/// popup (only the newest open popup's buttons take clicks). A toggle wired to a method that takes
	/// its bool is set to the argument. Type[N] picks the N-th of several alike buttons. Otherwise one
	/// error line says why, and nothing changes.
	/// </summary>
	private static void Press(string target, string[] args)
	{
		int dot = target.LastIndexOf('.');
		Match indexed = Regex.Match(target.Substring(0, dot), @"^(.+)\[(\d+)\]$");
		string typeName = indexed.Success ? indexed.Groups[1].Value : target.Substring(0, dot);
		string methodName = target.Substring(dot + 1);
		List<Selectable> wired = Engine.AllObjects().SelectMany(o => o.GetComponents<Selectable>())
			.Where(control => Event(control).Calls().Any(call => call.target is Component component && component != null
				&& Named(component.GetType(), typeName) && call.method.Name == methodName && Arguments(call.arguments, call.method, args)))
			.ToList();
		List<Selectable> shown = wired.Where(control => control.gameObject.activeInHierarchy).ToList();
		if(shown.Count == 0)
			throw new ArgumentException((wired.Count == 0 ? "no button is wired to " : "no button shown is wired to ") + string.Join(" ", args.Prepend(target)));
		Selectable pressed = indexed.Success ? shown.ElementAtOrDefault(int.Parse(indexed.Groups[2].Value))
			?? throw new ArgumentException("only " + shown.Count + " buttons are wired to " + target)
			: shown.FirstOrDefault(control => Refusal(control) == null) ?? shown[0];
		string refusal = Refusal(pressed);
		if(refusal != null)
			throw new ArgumentException(pressed.name + " (" + target + ") is " + refusal);
		if(pressed is Toggle toggle)
		{
			bool value = bool.Parse(args[0]);
			if(toggle.isOn == value)
				throw new ArgumentException(pressed.name + " (" + target + ") is already " + (value ? "on" : "off"));
			toggle.isOn = value;
		}
		else
			((Button)pressed).onClick.Invoke();
	}

	private static UnityEngine.Events.UnityEventBase Event(Selectable control)
	{
		return control is Toggle toggle ? toggle.onValueChanged : ((Button)control).onClick;
	}

	private static bool Named(Type type, string name)
	{
		for(; type != null; type = type.BaseType)
			if(type.Name == name || type.FullName == name)
				return true;
		return false;
	}

	/// <summary>
	/// Whether the call's arguments are the typed ones: those set in the editor (an object by its
	/// name), or, for a call given the event's own argument, as many as the method takes.
	/// </summary>
	private static bool Arguments(object[] set, MethodInfo method, string[] typed)
	{
		if(set == null)
			return method.GetParameters().Length == typed.Length;
		return set.Length == typed.Length && set.Zip(typed, (value, text) => string.Equals(value is UnityEngine.Object asset ? asset.name
			: Convert.ToString(value, CultureInfo.InvariantCulture), text, StringComparison.OrdinalIgnoreCase)).All(same => same);
	}

	/// <summary>
	/// Why a click does not reach the control: "disabled" (its own flag, or a CanvasGroup above it
	/// that is not interactable or lets clicks through), "covered by" the newest open popup when it
	/// lies outside it; null when it does.
	/// </summary>
	private static string Refusal(Selectable control)
	{
		if(!Interactable(control))
			return "disabled";
		Popup top = Engine.AllObjects().Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Popup>())
			.LastOrDefault(popup => popup != null && popup.GetComponent<CanvasGroup>().blocksRaycasts);
		if(top == null)
			return null;
		for(Transform transform = control.transform; transform != null; transform = transform.parent)
			if(transform == top.transform)
				return null;
		return "covered by " + top.GetType().Name;
	}

	private static bool Interactable(Selectable control)
	{
		if(!control.enabled || !control.interactable)
			return false;
		for(Transform transform = control.transform; transform != null; transform = transform.parent)
		{
			CanvasGroup group = transform.GetComponent<CanvasGroup>();
			if(group != null && (!group.interactable || !group.blocksRaycasts))
				return false;
		}
		return true;
	}

	/// <summary>
	/// The newest open popup of that type.
	/// </summary>
	private static Component Live(Type type)
	{
		return Engine.AllObjects().Select(o => o.GetComponent(type))
			.LastOrDefault(c => c != null && c.gameObject.activeInHierarchy && c.GetComponent<CanvasGroup>().interactable);
	}

	/// <summary>
	/// Prints the scene, the current screen, the open popups, every visible label and every visible
	/// button or toggle, with its label, marked when it is disabled.
	/// </summary>
	private static void Show()
	{
		List<GameObject> active = Engine.AllObjects().Where(o => o.activeInHierarchy).ToList();
		ScreenManager screens = active.Select(o => o.GetComponent<ScreenManager>()).FirstOrDefault(c => c != null);
		Print("scene: " + Engine.ActiveScene);
		Print("screen: " + (screens != null && screens.CurrentScreen != null ? screens.CurrentScreen.GetType().Name : "-"));
		Print("popups: " + string.Join(", ", active.Select(o => o.GetComponent<Popup>()).Where(p => p != null && p.GetComponent<CanvasGroup>().interactable).Select(p => p.GetType().Name)));
		foreach(GameObject gameObject in active.Where(o => !Faded(o.transform)))
		{
			Selectable control = gameObject.GetComponent<Selectable>();
			string text = Text(gameObject);
			if(control != null)
			{
				string label = string.Join(" ", Enumerable.Range(0, gameObject.transform.childCount).Select(gameObject.transform.GetChild)
					.Where(child => child.gameObject.activeSelf).Select(child => Text(child.gameObject)).Where(value => value.Length > 0));
				Print("  " + gameObject.name + (label.Length > 0 ? ": " + label : "") + (Interactable(control) ? "" : " (disabled)"));
			}
			else if(text.Length > 0 && gameObject.transform.parent?.GetComponent<Selectable>() == null)
				Print("  " + gameObject.name + ": " + text);
		}
	}

	/// <summary>
	/// The visible text of a label on the object, without its rich-text tags; "" when none.
	/// </summary>
	private static string Text(GameObject gameObject)
	{
		TextMeshProUGUI label = gameObject.GetComponent<TextMeshProUGUI>();
		Text text = gameObject.GetComponent<Text>();
		string value = label != null && label.enabled && label.color.a > 0f ? label.text : text != null && text.enabled && text.color.a > 0f ? text.text : null;
		return Regex.Replace(value ?? "", "<[^>]*>", "").Trim();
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
