// Stands in for UnityEngine.AssetBundle with the stand-in's own plain format (Unity's binary one can't be had):
// UTF-8 JSON listing named assets, their type and serialized field values, and references by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>
	/// The request of AssetBundle.LoadFromFileAsync; assetBundle is null when the file is not a bundle.
	/// </summary>
	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	/// <summary>
	/// A set of named assets read from a bundle file:
	/// <c>{ "assets": [ { "name", "type", "fields": {...} } | { "name", "type": "UnityEngine.GameObject",
	/// "template": resource path, "components": { TypeName: {...} } } ] }</c>. Fields take numbers, strings,
	/// booleans, enums (name or number), arrays and lists, [Serializable] objects and <c>{"$ref": name}</c>
	/// (an asset of the bundle, else a resource the host registered).
	/// </summary>
	public class AssetBundle : Object
	{
		private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		private Dictionary<string, Object> assets = new Dictionary<string, Object>();

		private AssetBundle()
		{
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			var request = new AssetBundleCreateRequest();
			try
			{
				using(JsonDocument document = JsonDocument.Parse(File.ReadAllBytes(path)))
					request.assetBundle = Read(document.RootElement.GetProperty("assets"));
				request.assetBundle.name = Path.GetFileName(path);
			}
			catch(Exception exception) when(exception is IOException || exception is JsonException || exception is KeyNotFoundException || exception is InvalidOperationException || exception is UnauthorizedAccessException)
			{
				request.assetBundle = null;
				Debug.LogError("Unable to read the asset bundle at '" + path + "': " + exception.Message);
			}
			request.finished = true;
			return request;
		}

		/// <summary>
		/// The asset of that name, if it is a T.
		/// </summary>
		public T LoadAsset<T>(string name) where T : Object
		{
			Object asset;
			return assets.TryGetValue(name, out asset) ? asset as T : null;
		}

		/// <summary>
		/// Forgets the bundle's assets; with true, destroys the assets too.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if(unloadAllLoadedObjects)
				foreach(Object asset in assets.Values)
					Destroy(asset);
			assets = new Dictionary<string, Object>();
		}

		/// <summary>
		/// Creates every asset first, so references may point forward, then sets the fields.
		/// </summary>
		private static AssetBundle Read(JsonElement list)
		{
			var bundle = new AssetBundle();
			var entries = new List<(Object asset, JsonElement entry)>();
			foreach(JsonElement entry in list.EnumerateArray())
			{
				string name = entry.GetProperty("name").GetString();
				Object asset = Create(name, entry);
				if(asset == null)
					continue;
				asset.name = name;
				bundle.assets[name] = asset;
				entries.Add((asset, entry));
			}
			foreach((Object asset, JsonElement entry) in entries)
			{
				JsonElement members;
				if(asset is GameObject gameObject)
				{
					if(!entry.TryGetProperty("components", out members))
						continue;
					foreach(JsonProperty part in members.EnumerateObject())
					{
						Component component = gameObject.GetComponentsInChildren<Component>(true).FirstOrDefault(c => c.GetType().Name == part.Name || c.GetType().FullName == part.Name);
						if(component == null)
							Debug.LogWarning("Bundle asset '" + asset.name + "' has no component " + part.Name);
						else
							bundle.SetFields(component, part.Value);
					}
				}
				else if(entry.TryGetProperty("fields", out members))
				{
					bundle.SetFields(asset, members);
				}
			}
			// A loaded data asset gets Awake once its fields are set, as in Unity.
			foreach((Object asset, JsonElement entry) in entries)
				if(asset is ScriptableObject)
					asset.GetType().GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(asset, null);
			return bundle;
		}

		private static Object Create(string name, JsonElement entry)
		{
			string typeName = entry.GetProperty("type").GetString();
			Type type = FindType(typeName);
			if(type == null)
			{
				Debug.LogWarning("Bundle asset '" + name + "' has an unknown type " + typeName);
				return null;
			}
			if(type == typeof(GameObject))
			{
				string path = entry.GetProperty("template").GetString();
				Object resource = Engine.Resource(path);
				GameObject template = resource as GameObject ?? (resource as Component)?.gameObject;
				if(template == null)
				{
					Debug.LogWarning("Bundle asset '" + name + "' has no template registered at " + path);
					return null;
				}
				using(Engine.AssetScope())
					return Instantiate(template);
			}
			if(typeof(ScriptableObject).IsAssignableFrom(type))
				return ScriptableObject.CreateInstance(type);
			return (Object)Activator.CreateInstance(type, true);
		}

		/// <summary>
		/// The engine type of that full name, or of that simple name when only one has it.
		/// </summary>
		private static Type FindType(string name)
		{
			Type found;
			lock(types)
			{
				if(types.TryGetValue(name, out found))
					return found;
				Type[] all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Loadable).Where(t => typeof(Object).IsAssignableFrom(t)).ToArray();
				found = all.FirstOrDefault(t => t.FullName == name);
				if(found == null)
				{
					Type[] named = all.Where(t => t.Name == name).ToArray();
					found = named.Length == 1 ? named[0] : null;
				}
				types[name] = found;
				return found;
			}
		}

		private static IEnumerable<Type> Loadable(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch(ReflectionTypeLoadException exception)
			{
				return exception.Types.Where(t => t != null);
			}
		}

		/// <summary>
		/// Sets each named field (public or private, in the type or a base) or writable property.
		/// </summary>
		private void SetFields(object target, JsonElement members)
		{
			foreach(JsonProperty member in members.EnumerateObject())
			{
				bool set = false;
				for(Type type = target.GetType(); type != null && !set; type = type.BaseType)
				{
					FieldInfo field = type.GetField(member.Name, Members);
					PropertyInfo property = field == null ? type.GetProperty(member.Name, Members) : null;
					if(field != null)
						field.SetValue(target, Convert(member.Value, field.FieldType));
					else if(property != null && property.CanWrite)
						property.SetValue(target, Convert(member.Value, property.PropertyType));
					else
						continue;
					set = true;
				}
				if(!set)
					Debug.LogWarning("Bundle: " + target.GetType().Name + " has no field " + member.Name);
			}
		}

		private object Convert(JsonElement value, Type type)
		{
			switch(value.ValueKind)
			{
				case JsonValueKind.Null:
					return null;
				case JsonValueKind.True:
				case JsonValueKind.False:
					return value.GetBoolean();
				case JsonValueKind.String:
					return type.IsEnum ? Enum.Parse(type, value.GetString(), true) : value.GetString();
				case JsonValueKind.Number:
					return type.IsEnum ? Enum.ToObject(type, value.GetInt64()) : System.Convert.ChangeType(value.GetDouble(), type, CultureInfo.InvariantCulture);
				case JsonValueKind.Array:
					Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
					object[] items = value.EnumerateArray().Select(item => Convert(item, element)).ToArray();
					if(type.IsArray)
					{
						Array array = Array.CreateInstance(element, items.Length);
						for(int i = 0; i < items.Length; i++)
							array.SetValue(items[i], i);
						return array;
					}
					var list = (IList)Activator.CreateInstance(type);
					foreach(object item in items)
						list.Add(item);
					return list;
				default:
					JsonElement reference;
					if(value.TryGetProperty("$ref", out reference))
						return Resolve(reference.GetString(), type);
					object plain = Activator.CreateInstance(type, true);
					SetFields(plain, value);
					return plain;
			}
		}

		/// <summary>
		/// An asset of this bundle, else a registered resource; a GameObject gives its component to a
		/// Component-typed field.
		/// </summary>
		private object Resolve(string name, Type type)
		{
			Object found;
			if(!assets.TryGetValue(name, out found))
				found = Engine.Resource(name);
			if(found is GameObject gameObject && typeof(Component).IsAssignableFrom(type))
				found = gameObject.GetComponent(type);
			else if(found is Component component && type == typeof(GameObject))
				found = component.gameObject;
			if(found != null && type.IsInstanceOfType(found))
				return found;
			Debug.LogWarning("Bundle: no " + type.Name + " named '" + name + "'");
			return null;
		}
	}
}
