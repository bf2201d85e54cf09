/*
 * Static helpers: converting a DateTime to Unix epoch milliseconds, turning objects into XML bytes
 * and back with XmlSerializer, wrapping a whole texture as a Sprite with a centered pivot, and a
 * coroutine that waits a given number of seconds. SerializeObject and DeserializeObject work as a
 * pair and both need the same Type.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public static class IberianUtils
{
	public static long CalculateEpochMillis(DateTime dateTime)
	{
		DateTime d = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		// The Kind of the argument is ignored in the subtraction, so Local or Unspecified times
		// are not converted to UTC first; for example 1970-01-02 00:00 gives 86400000.
		TimeSpan timeSpan = dateTime - d;
		// The cast drops any fractional milliseconds, rounding toward zero.
		return (long)timeSpan.TotalMilliseconds;
	}

	public static byte[] SerializeObject(object serializableObject, Type type)
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			XmlSerializer xmlSerializer = new XmlSerializer(type);
			xmlSerializer.Serialize(memoryStream, serializableObject);
			return memoryStream.ToArray();
		}
	}

	public static object DeserializeObject(byte[] serilizedBytes, Type type)
	{
		Debug.Log("DeserializeObject" + type);
		XmlSerializer xmlSerializer = new XmlSerializer(type);
		// DTD processing is prohibited and no resolver is set, so input containing a DOCTYPE
		// throws an XmlException instead of being parsed.
		using (MemoryStream stream = new MemoryStream(serilizedBytes))
		using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
		{
			return xmlSerializer.Deserialize(reader);
		}
	}

	public static Sprite CreateSpriteFromTexture(Texture2D texture)
	{
		// The rectangle covers the full texture and the pivot (0.5, 0.5) puts the origin at its
		// center.
		return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
	}

	public static IEnumerator Wait(float seconds)
	{
		yield return new WaitForSeconds(seconds);
	}
}
