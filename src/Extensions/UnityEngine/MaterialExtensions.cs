using UnityEngine;

namespace Extensions.UnityEngine
{
	/// <summary>
	/// These helpers either shift a texture's current offset or overwrite one axis of it. Overloads
	/// that take an int expect a shader property ID, not the property name.
	/// </summary>
	public static class MaterialExtensions 
	{
		/// <summary>
		/// Offsets the texture mentioned to the given offset. e.g. y=1.0f is the entire thing up by one material. 
		/// </summary>
		/// <param name="nameIdentifier">Name identifier.</param>
		/// <param name="offset">Offset.</param>
		public static void OffsetTexture (this Material material, int nameIdentifier, Vector2 offset)
		{
			// This is a relative move that adds to the current offset, so repeated calls add up.
			material.SetTextureOffset (nameIdentifier, material.GetTextureOffset(nameIdentifier) + offset);
		}

		/// <summary>
		/// Offsets the texture mentioned to the given offset. e.g. y=1.0f is the entire thing up by one material. 
		/// </summary>
		/// <param name="name">Name of the texture to update</param>
		/// <param name="offset">Offset.</param>
		public static void OffsetTexture (this Material material, string name, Vector2 offset)
		{
			material.SetTextureOffset (name, material.GetTextureOffset(name) + offset);
		}

		/// <summary>
		/// Offsets the texture of this material by the given xOffset. Equivalent of OffsetTexture (nameIdentifier, new Vector2(xOffset, 0))
		/// </summary>
		/// <param name="nameIdentifier">Name identifier.</param>
		/// <param name="xOffset">X offset.</param>
		public static void OffsetTextureX (this Material material, int nameIdentifier, float xOffset)
		{
			// Vector2.right * xOffset is (xOffset, 0), so only x moves and y stays as it was.
			material.SetTextureOffset (nameIdentifier, material.GetTextureOffset(nameIdentifier) + Vector2.right * xOffset);
		}

		public static void OffsetTextureX (this Material material, string name, float xOffset)
		{
			material.SetTextureOffset (name, material.GetTextureOffset(name) + Vector2.right * xOffset);
		}

		/// <summary>
		/// Offsets the texture of this material by the given xOffset. Equivalent of OffsetTexture (nameIdentifier, new Vector2(xOffset, 0))
		/// </summary>
		/// <param name="nameIdentifier">Name identifier.</param>
		/// <param name="xOffset">X offset.</param>
		/// <param name="modulus">Modulus used for confining the offset to a certain range.</param>
		public static void OffsetTextureX (this Material material, int nameIdentifier, float xOffset, float modulus)
		{
			// The offset is read once so the unchanged y can be written back next to the wrapped
			// x.
			Vector2 currOffset = material.GetTextureOffset(nameIdentifier);
			// C# % keeps the sign of the dividend, so this can be negative.
			float wrappedX = (currOffset.x + xOffset) % modulus;
			// Negatives move up by one modulus, which keeps x in [0, modulus) for a positive
			// modulus. With current 0.2, xOffset -0.5 and modulus 1, -0.3 % 1 is -0.3, which
			// becomes 0.7.
			wrappedX = wrappedX < 0f ? wrappedX + modulus : wrappedX;

			material.SetTextureOffset (nameIdentifier, new Vector2(wrappedX, currOffset.y));
		}

		public static void OffsetTextureX (this Material material, string name, float xOffset, float modulus)
		{
			Vector2 currOffset = material.GetTextureOffset (name);
			// The wrap matches the int overload: current 0.9, xOffset 0.3 and modulus 1 give 1.2 %
			// 1 = 0.2.
			float wrappedX = (currOffset.x + xOffset) % modulus;
			wrappedX = wrappedX < 0f ? wrappedX + modulus : wrappedX;

			material.SetTextureOffset (name, new Vector2 (wrappedX, currOffset.y));
		}

		/// <summary>
		/// Offsets the texture of this material by the given yOffset. Equivalent of OffsetTexture (nameIdentifier, new Vector2(0, yOffset))
		/// </summary>
		/// <param name="nameIdentifier">Name identifier.</param>
		/// <param name="yOffset">Y offset.</param>
		public static void OffsetTextureY (this Material material, int nameIdentifier, float yOffset)
		{
			// Vector2.up * yOffset is (0, yOffset), so x stays as it was.
			material.SetTextureOffset (nameIdentifier, material.GetTextureOffset(nameIdentifier) + Vector2.up * yOffset);
		}

		public static void OffsetTextureY (this Material material, string name, float yOffset)
		{
			material.SetTextureOffset (name, material.GetTextureOffset(name) + Vector2.up * yOffset);
		}

		/// <summary>
		/// Sets the texture of this material's x offset and keeps its y offset the same. Equivalent of SetTextureOffset (nameIdentifier, new Vector2(xOffset, material.GetTextureOffset(nameIdentifier).y))
		/// </summary>
		/// <param name="nameIdentifier">Name identifier.</param>
		/// <param name="xOffset">X offset.</param>
		public static void SetTextureOffsetX (this Material material, int nameIdentifier, float xOffset)
		{
			// This sets x outright, unlike OffsetTextureX, which adds to it. The current y is
			// written back unchanged.
			material.SetTextureOffset (nameIdentifier, new Vector2(xOffset, material.GetTextureOffset(nameIdentifier).y));
		}

		/// <summary>
		/// Sets the texture of this material's x offset and keeps its y offset the same. Equivalent of SetTextureOffset (name, new Vector2(xOffset, material.GetTextureOffset(name).y))
		/// </summary>
		/// <param name="name">Name of the texture to update</param>
		/// <param name="xOffset">X offset.</param>
		public static void SetTextureOffsetX (this Material material, string name, float xOffset)
		{
			material.SetTextureOffset (name, new Vector2(xOffset, material.GetTextureOffset(name).y));
		}

		/// <summary>
		/// Sets the texture of this material's y offset and keeps its x offset the same. Equivalent of SetTextureOffset (nameIdentifier, new Vector2(material.GetTextureOffset(nameIdentifier).x, yOffset))
		/// </summary>
		/// <param name="nameIdentifier">Name identifier.</param>
		/// <param name="yOffset">Y offset.</param>
		public static void SetTextureOffsetY (this Material material, int nameIdentifier, float yOffset)
		{
			// This sets y outright, and the current x is written back unchanged.
			material.SetTextureOffset (nameIdentifier, new Vector2(material.GetTextureOffset(nameIdentifier).x, yOffset));
		}

		/// <summary>
		/// Sets the texture of this material's y offset and keeps its x offset the same. Equivalent of SetTextureOffset (name, new Vector2(material.GetTextureOffset(name).x, yOffset))
		/// </summary>
		/// <param name="name">Name of the texture to update</param>
		/// <param name="yOffset">Y offset.</param>
		public static void SetTextureOffsetY (this Material material, string name, float yOffset)
		{
			material.SetTextureOffset (name, new Vector2(material.GetTextureOffset(name).x, yOffset));
		}
	}
}
