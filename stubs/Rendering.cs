// Stands in for Unity's rendering and art, blank: textures (with a PNG encoder writing blank images of their
// size), sprites, shaders with a property list, materials, renderers, the camera and the render settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4
	}

	/// <summary>
	/// A blank image of some size.
	/// </summary>
	public class Texture : Object
	{
		public virtual int width { get; set; }

		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		private Texture2D()
		{
		}

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			format = textureFormat;
		}

		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

		/// <summary>
		/// Nothing is rendered, so the pixels stay blank.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}
	}

	/// <summary>
	/// Encodes textures as image files.
	/// </summary>
	public static class ImageConversion
	{
		/// <summary>
		/// A valid PNG of the texture's size, all pixels zero (RGB for RGB24, else RGBA).
		/// </summary>
		public static byte[] EncodeToPNG(this Texture2D tex)
		{
			bool rgb = tex.format == TextureFormat.RGB24;
			int rowLength = tex.width * (rgb ? 3 : 4) + 1;
			var pixels = new MemoryStream();
			using(var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
			{
				var row = new byte[rowLength];
				for(int y = 0; y < tex.height; y++)
					zlib.Write(row, 0, row.Length);
			}

			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			var header = new byte[13];
			BigEndian(header, 0, tex.width);
			BigEndian(header, 4, tex.height);
			header[8] = 8;
			header[9] = (byte)(rgb ? 2 : 6);
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void Chunk(Stream png, string type, byte[] data)
		{
			var bytes = new byte[12 + data.Length];
			BigEndian(bytes, 0, data.Length);
			for(int i = 0; i < 4; i++)
				bytes[4 + i] = (byte)type[i];
			Array.Copy(data, 0, bytes, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for(int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= bytes[i];
				for(int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			BigEndian(bytes, 8 + data.Length, (int)~crc);
			png.Write(bytes, 0, bytes.Length);
		}

		private static void BigEndian(byte[] bytes, int offset, int value)
		{
			bytes[offset] = (byte)(value >> 24);
			bytes[offset + 1] = (byte)(value >> 16);
			bytes[offset + 2] = (byte)(value >> 8);
			bytes[offset + 3] = (byte)value;
		}
	}

	/// <summary>
	/// A region of a texture.
	/// </summary>
	public class Sprite : Object
	{
		private Sprite()
		{
		}

		public Texture2D texture { get; private set; }

		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect };
		}
	}

	/// <summary>
	/// A shader: a name and the list of properties its materials have. Find gives the shader the host
	/// registered under that name, or else a plain one with _MainTex and _Color.
	/// </summary>
	public class Shader : Object
	{
		private static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		private static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();

		internal readonly HashSet<string> properties;

		private Shader(string name, IEnumerable<string> properties)
		{
			this.name = name;
			this.properties = new HashSet<string>(properties);
		}

		static Shader()
		{
			Engine.OnReset(() => shaders = new Dictionary<string, Shader>());
		}

		public static Shader Find(string name)
		{
			if(name == null)
				return null;
			Shader shader;
			if(!shaders.TryGetValue(name, out shader))
				shader = shaders[name] = new Shader(name, new[] { "_MainTex", "_Color" });
			return shader;
		}

		/// <summary>
		/// Registers (or replaces) the shader of that name with its property names, for the host.
		/// </summary>
		public static Shader Register(string name, params string[] properties)
		{
			return shaders[name] = new Shader(name, properties);
		}

		public static int PropertyToID(string name)
		{
			int id;
			lock(propertyIds)
				if(!propertyIds.TryGetValue(name, out id))
					id = propertyIds[name] = propertyIds.Count + 1;
			return id;
		}
	}

	/// <summary>
	/// Named textures, floats, texture offsets and scales, over a shader whose property list tells
	/// HasProperty.
	/// </summary>
	public class Material : Object
	{
		private readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
		private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		private readonly Dictionary<int, Vector2> offsets = new Dictionary<int, Vector2>();
		private readonly Dictionary<int, Vector2> scales = new Dictionary<int, Vector2>();

		private Material() : this(Shader.Find("Standard"))
		{
		}

		public Material(Shader shader)
		{
			if(shader == null)
				throw new ArgumentNullException("shader");
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			textures = new Dictionary<int, Texture>(source.textures);
			floats = new Dictionary<int, float>(source.floats);
			offsets = new Dictionary<int, Vector2>(source.offsets);
			scales = new Dictionary<int, Vector2>(source.scales);
		}

		public Shader shader { get; set; }

		public int renderQueue { get; set; } = 2000;

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public bool HasProperty(string name)
		{
			return shader != null && shader.properties.Contains(name);
		}

		public float GetFloat(string name)
		{
			float value;
			floats.TryGetValue(Shader.PropertyToID(name), out value);
			return value;
		}

		public void SetFloat(string name, float value)
		{
			floats[Shader.PropertyToID(name)] = value;
		}

		public Texture GetTexture(string name)
		{
			Texture value;
			textures.TryGetValue(Shader.PropertyToID(name), out value);
			return value;
		}

		public void SetTexture(string name, Texture value)
		{
			textures[Shader.PropertyToID(name)] = value;
		}

		public Vector2 GetTextureOffset(string name)
		{
			return GetTextureOffset(Shader.PropertyToID(name));
		}

		public Vector2 GetTextureOffset(int nameID)
		{
			Vector2 value;
			offsets.TryGetValue(nameID, out value);
			return value;
		}

		public void SetTextureOffset(string name, Vector2 value)
		{
			SetTextureOffset(Shader.PropertyToID(name), value);
		}

		public void SetTextureOffset(int nameID, Vector2 value)
		{
			offsets[nameID] = value;
		}

		public Vector2 GetTextureScale(string name)
		{
			Vector2 value;
			return scales.TryGetValue(Shader.PropertyToID(name), out value) ? value : Vector2.one;
		}

		public void SetTextureScale(string name, Vector2 value)
		{
			scales[Shader.PropertyToID(name)] = value;
		}
	}

	/// <summary>
	/// Draws nothing; keeps its materials and light-map data. Reading material gives the renderer its own
	/// copy of the first shared material, as in Unity.
	/// </summary>
	public class Renderer : Component
	{
		private Material[] materials = new Material[0];
		private bool instanced;

		public int lightmapIndex { get; set; } = -1;

		public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);

		public Material[] sharedMaterials
		{
			get { return (Material[])materials.Clone(); }
			set { materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		public Material sharedMaterial
		{
			get { return materials.Length > 0 ? materials[0] : null; }
			set
			{
				if(materials.Length == 0)
					materials = new Material[1];
				materials[0] = value;
			}
		}

		public Material material
		{
			get
			{
				if(!instanced)
				{
					Material shared = sharedMaterial;
					sharedMaterial = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material(Shader.Find("Standard"));
					instanced = true;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				instanced = true;
			}
		}

		internal override void OnCloned()
		{
			instanced = false;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	/// <summary>
	/// A camera; nothing is rendered.
	/// </summary>
	public class Camera : Behaviour
	{
	}

	/// <summary>
	/// Scene-wide render settings.
	/// </summary>
	public class RenderSettings : Object
	{
		public static Material skybox { get; set; }

		static RenderSettings()
		{
			Engine.OnReset(() => skybox = null);
		}
	}
}
