// The host side of the engine stand-in (UnityEngine.StandIn.Engine): settings, registries, the frame loop and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
	/// <summary>
	/// What Unity's player does around the scripts: it keeps the objects, sends their messages in Unity's order,
	/// runs frames, loads scenes and resources, and takes the host's settings and touches.
	/// </summary>
	public static class Engine
	{
		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		private static readonly List<(Object target, double due)> destroyQueue = new List<(Object, double)>();
		private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		private static readonly List<Action> resetHooks = new List<Action>();
		private static string persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data");
		private static string pendingScene;
		private static int building;
		private static int assetScopes;

		#region Settings

		/// <summary>
		/// Application.persistentDataPath; the folder is created when read.
		/// </summary>
		public static string PersistentDataPath
		{
			get
			{
				Directory.CreateDirectory(persistentDataPath);
				return persistentDataPath;
			}
			set
			{
				persistentDataPath = value;
				PlayerPrefs.Reset();
			}
		}

		public static SystemLanguage SystemLanguage { get; set; } = SystemLanguage.English;

		public static RuntimePlatform Platform { get; set; } = RuntimePlatform.Android;

		public static string Identifier { get; set; } = "com.example.boxing";

		public static bool QuitRequested { get; internal set; }

		/// <summary>
		/// Every Debug.Log* and print line, Application.OpenURL ("OpenURL: url") and exceptions thrown by messages.
		/// </summary>
		public static event Action<string> Log;

		/// <summary>
		/// Physics' hook: runs once per fixed step, after the scripts' FixedUpdate and the components' EngineFixedUpdate.
		/// </summary>
		internal static event Action AfterFixedStep;

		internal static void Write(string line)
		{
			Log?.Invoke(line);
		}

		#endregion

		#region Registries

		/// <summary>
		/// Destroys every live object (with OnDisable and OnDestroy, as on quitting) and every asset, and clears scenes, resources, time, input, PlayerPrefs' cache,
		/// the frame count and QuitRequested, then runs the registered reset hooks.
		/// </summary>
		public static void Reset()
		{
			// As when the application quits, the live objects go first with their OnDisable and
			// OnDestroy, so that nothing stays subscribed to a static event.
			foreach(GameObject gameObject in objects.ToArray())
				if(!gameObject.isAsset && !gameObject.destroyed && gameObject.transform.parent == null)
					DestroyNow(gameObject);
			foreach(GameObject gameObject in objects)
			{
				gameObject.destroyed = true;
				foreach(Component component in gameObject.components)
					component.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			scenes.Clear();
			resources.Clear();
			destroyQueue.Clear();
			Coroutines.Clear();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			FrameCount = 0;
			QuitRequested = false;
			pendingScene = null;
			ActiveScene = "";
			building = 0;
			assetScopes = 0;
			foreach(Action hook in resetHooks.ToArray())
				hook();
		}

		public static void OnReset(Action hook)
		{
			resetHooks.Add(hook);
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		public static void RegisterResource(string path, Object asset)
		{
			resources[path] = asset;
		}

		internal static Object Resource(string path)
		{
			return resources.TryGetValue(path, out Object asset) && asset ? asset : null;
		}

		/// <summary>
		/// GameObjects created while the scope is open are prefab assets: no messages, not found, never unloaded.
		/// </summary>
		public static IDisposable AssetScope()
		{
			assetScopes++;
			return new Scope();
		}

		private sealed class Scope : IDisposable
		{
			private bool disposed;

			public void Dispose()
			{
				if(!disposed)
					assetScopes--;
				disposed = true;
			}
		}

		public static string ActiveScene { get; private set; } = "";

		/// <summary>
		/// Loads a scene now: destroys the objects not kept by DontDestroyOnLoad, runs the scene's builder with
		/// messages held back, then sends Awake and OnEnable in creation order.
		/// </summary>
		public static void LoadScene(string name)
		{
			if(!scenes.TryGetValue(name, out Action build))
			{
				Write("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			foreach(GameObject gameObject in objects.ToArray())
				if(!gameObject.isAsset && !gameObject.destroyed && gameObject.transform.parent == null && !gameObject.dontDestroyOnLoad)
					DestroyNow(gameObject);
			ActiveScene = name;
			Time.levelLoadTime = Time.scaledTime;
			building++;
			try
			{
				build();
			}
			finally
			{
				building--;
			}
			foreach(GameObject gameObject in objects.ToArray())
				if(!gameObject.isAsset && !gameObject.destroyed && gameObject.activeInHierarchy)
					foreach(MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
						Wake(behaviour);
		}

		internal static void RequestScene(string name)
		{
			if(!scenes.ContainsKey(name))
				LoadScene(name);
			else
				pendingScene = name;
		}

		/// <summary>
		/// Live scene objects (not assets), active or not, in creation order.
		/// </summary>
		public static IEnumerable<GameObject> AllObjects()
		{
			return objects.Where(o => !o.isAsset && !o.destroyed).ToArray();
		}

		#endregion

		#region Frames

		public static int FrameCount { get; private set; }

		/// <summary>
		/// One frame of 1/60 s: input, Start, fixed steps (FixedUpdate, built-ins, physics, WaitForFixedUpdate),
		/// Update, coroutines, LateUpdate, built-ins' EngineUpdate, WaitForEndOfFrame, the destroy queue and
		/// a pending scene load.
		/// </summary>
		public static void Frame()
		{
			FrameCount++;
			Time.unscaledFrameDelta = 1f / 60f;
			Time.frameDelta = Time.unscaledFrameDelta * Time.timeScale;
			Time.unscaledClock += 1.0 / 60.0;
			Time.scaledTime += Time.frameDelta;
			Input.Update();
			RunStarts();
			while(Time.fixedClock + Time.fixedDeltaTime <= Time.scaledTime + 1e-6)
			{
				Time.fixedClock += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				try
				{
					foreach(MonoBehaviour behaviour in Running())
						if(behaviour.started && behaviour.isActiveAndEnabled)
							Send(behaviour, "FixedUpdate");
					foreach(Component component in Updated())
						Guard(component.EngineFixedUpdate);
					Guard(() => AfterFixedStep?.Invoke());
					Coroutines.ResumeAfterFixedUpdate();
				}
				finally
				{
					Time.inFixedStep = false;
				}
			}
			RunStarts();
			foreach(MonoBehaviour behaviour in Running())
				if(behaviour.started && behaviour.isActiveAndEnabled)
					Send(behaviour, "Update");
			Coroutines.ResumeAfterUpdate();
			foreach(MonoBehaviour behaviour in Running())
				if(behaviour.started && behaviour.isActiveAndEnabled)
					Send(behaviour, "LateUpdate");
			foreach(Component component in Updated())
				Guard(component.EngineUpdate);
			Coroutines.ResumeAtEndOfFrame();
			foreach(var entry in destroyQueue.ToArray())
			{
				if(entry.due <= Time.scaledTime + 1e-6)
				{
					destroyQueue.Remove(entry);
					DestroyNow(entry.target);
				}
			}
			if(pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				LoadScene(name);
			}
		}

		/// <summary>
		/// Frames of 1/60 s until that much unscaled time has passed.
		/// </summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds * 60.0);
			for(int i = 0; i < frames; i++)
				Frame();
		}

		private static MonoBehaviour[] Running()
		{
			return behaviours.Where(b => !b.destroyed && b.isActiveAndEnabled && !b.owner.isAsset).ToArray();
		}

		private static Component[] Updated()
		{
			return objects.Where(o => !o.isAsset && !o.destroyed && o.activeInHierarchy)
				.SelectMany(o => o.components)
				.Where(c => !(c is Behaviour behaviour) || behaviour.enabled)
				.ToArray();
		}

		private static void RunStarts()
		{
			foreach(MonoBehaviour behaviour in Running())
			{
				if(!behaviour.started && behaviour.awoken && behaviour.isActiveAndEnabled && !behaviour.destroyed)
				{
					behaviour.started = true;
					Send(behaviour, "Start");
				}
			}
		}

		private static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch(Exception exception)
			{
				Write(exception.ToString());
			}
		}

		#endregion

		#region Input

		/// <summary>
		/// Puts a finger down (reported as Began on the next frame) or moves it (Moved, or Stationary when it did not).
		/// </summary>
		public static void Touch(int fingerId, Vector2 position)
		{
			Input.Press(fingerId, position);
		}

		/// <summary>
		/// Lifts a finger: it is reported once more with phase Ended, then gone.
		/// </summary>
		public static void Lift(int fingerId)
		{
			Input.Release(fingerId);
		}

		#endregion

		#region Objects and messages

		internal static void ObjectCreated(GameObject gameObject)
		{
			gameObject.isAsset = assetScopes > 0;
			objects.Add(gameObject);
		}

		internal static void ComponentAdded(Component component)
		{
			if(component is MonoBehaviour behaviour)
			{
				behaviours.Add(behaviour);
				if(!component.owner.isAsset && building == 0 && component.owner.activeInHierarchy)
					Wake(behaviour);
			}
		}

		/// <summary>
		/// Awake (once) and OnEnable (when enabled) for a behaviour of an active live object.
		/// </summary>
		internal static void Wake(MonoBehaviour behaviour)
		{
			if(!behaviour.awoken && !behaviour.destroyed)
			{
				behaviour.awoken = true;
				Send(behaviour, "Awake");
			}
			if(!behaviour.enableSent && behaviour.isActiveAndEnabled && !behaviour.destroyed)
			{
				behaviour.enableSent = true;
				Send(behaviour, "OnEnable");
			}
		}

		internal static void EnabledChanged(MonoBehaviour behaviour)
		{
			if(behaviour.owner == null || behaviour.owner.isAsset || behaviour.destroyed)
				return;
			if(behaviour.enabled)
			{
				if(building == 0 && behaviour.owner.activeInHierarchy)
					Wake(behaviour);
			}
			else if(behaviour.enableSent)
			{
				behaviour.enableSent = false;
				Send(behaviour, "OnDisable");
			}
		}

		/// <summary>
		/// Sends Awake/OnEnable or OnDisable down the hierarchy when the object's activeInHierarchy changed.
		/// </summary>
		internal static void ActiveChanged(GameObject gameObject, bool wasActive)
		{
			if(gameObject.isAsset || gameObject.destroyed)
				return;
			bool now = gameObject.activeInHierarchy;
			if(now == wasActive)
				return;
			if(now && building == 0)
				Activate(gameObject);
			else if(!now)
				Deactivate(gameObject);
		}

		private static void Activate(GameObject gameObject)
		{
			if(!gameObject.activeInHierarchy || gameObject.destroyed)
				return;
			foreach(MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
				Wake(behaviour);
			foreach(Transform child in gameObject.transform.children.ToArray())
				Activate(child.gameObject);
		}

		private static void Deactivate(GameObject gameObject)
		{
			foreach(MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
			{
				if(behaviour.enableSent)
				{
					behaviour.enableSent = false;
					Send(behaviour, "OnDisable");
				}
			}
			Coroutines.StopAll(gameObject);
			foreach(Transform child in gameObject.transform.children.ToArray())
				Deactivate(child.gameObject);
		}

		internal static void QueueDestroy(Object target, double delay)
		{
			if(target is GameObject gameObject && gameObject.isAsset || target is Component component && component.owner != null && component.owner.isAsset)
			{
				DestroyNow(target);
				return;
			}
			destroyQueue.Add((target, Time.scaledTime + delay));
		}

		/// <summary>
		/// Destroys now: OnDisable, then OnDestroy for behaviours that were awoken, down the hierarchy.
		/// </summary>
		internal static void DestroyNow(Object target)
		{
			if(target == null)
				return;
			if(target is GameObject gameObject)
			{
				bool live = !gameObject.isAsset;
				var all = gameObject.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
				if(live)
				{
					foreach(GameObject node in all)
						foreach(MonoBehaviour behaviour in node.components.OfType<MonoBehaviour>().ToArray())
							if(behaviour.enableSent)
							{
								behaviour.enableSent = false;
								Send(behaviour, "OnDisable");
							}
					foreach(GameObject node in all)
						foreach(MonoBehaviour behaviour in node.components.OfType<MonoBehaviour>().ToArray())
							if(behaviour.awoken && !behaviour.destroyed)
								Send(behaviour, "OnDestroy");
				}
				gameObject.transform.parentTransform?.children.Remove(gameObject.transform);
				gameObject.transform.parentTransform = null;
				foreach(GameObject node in all)
				{
					Coroutines.StopAll(node);
					node.destroyed = true;
					foreach(Component component in node.components)
					{
						component.destroyed = true;
						if(component is MonoBehaviour behaviour)
							behaviours.Remove(behaviour);
					}
					objects.Remove(node);
				}
			}
			else if(target is Component component)
			{
				if(component is Transform)
				{
					Write("Can't destroy Transform component of '" + component.name + "'.");
					return;
				}
				if(component is MonoBehaviour behaviour && !behaviour.owner.isAsset)
				{
					if(behaviour.enableSent)
					{
						behaviour.enableSent = false;
						Send(behaviour, "OnDisable");
					}
					if(behaviour.awoken)
						Send(behaviour, "OnDestroy");
					Coroutines.Stop(behaviour, c => true);
					behaviours.Remove(behaviour);
				}
				component.owner?.components.Remove(component);
				component.destroyed = true;
			}
			else
			{
				target.destroyed = true;
			}
		}

		/// <summary>
		/// Calls the named message on the behaviours of an object (disabled ones too, as Unity does for
		/// trigger messages), e.g. SendMessage(gameObject, "OnTriggerEnter", collider).
		/// </summary>
		internal static void SendMessage(GameObject gameObject, string message, params object[] args)
		{
			if(gameObject == null || gameObject.isAsset || !gameObject.activeInHierarchy)
				return;
			foreach(MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
				if(!behaviour.destroyed)
					Send(behaviour, message, args);
		}

		/// <summary>
		/// Calls the most derived method of that name (public or private) with that many parameters, if the
		/// script has one; an IEnumerator result runs as a coroutine; an exception is logged.
		/// </summary>
		internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
		{
			MethodInfo method = FindMessage(behaviour.GetType(), message, args.Length);
			if(method == null)
				return;
			try
			{
				object result = method.Invoke(behaviour, args.Length == 0 ? null : args);
				if(result is IEnumerator routine)
					behaviour.StartCoroutine(routine);
			}
			catch(TargetInvocationException exception)
			{
				Write((exception.InnerException ?? exception).ToString());
			}
		}

		private static MethodInfo FindMessage(Type type, string message, int parameters)
		{
			var key = (type, message, parameters);
			if(methods.TryGetValue(key, out MethodInfo found))
				return found;
			for(Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == message && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition);
				if(found != null)
					break;
			}
			methods[key] = found;
			return found;
		}

		#endregion
	}
}
