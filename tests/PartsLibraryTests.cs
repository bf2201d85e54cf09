/*
 * Checks the general-purpose helpers on their own, outside any scene: observed collections and
 * their change events, the countdown timer, polar vectors, material offset and canvas group
 * helpers, collection and byte helpers, the clamped energy resource, resource path equality, and
 * the XML and epoch-time utilities. Engine.Reset runs before and after each test, so objects made
 * by one test never reach the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Extensions.Geometry;
using Extensions.ObservedList;
using Extensions.System;
using Extensions.System.Colections;
using Extensions.Timer;
using Extensions.UnityEngine;
using Extensions.UnityEngine.UI;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The Extensions library and the small helpers beside it (the rules CoreRulesTests does not hold).
/// </summary>
public class PartsLibraryTests : IDisposable
{
	public PartsLibraryTests()
	{
		Engine.Reset();
	}

	public void Dispose()
	{
		Engine.Reset();
	}

	[Fact]
	public void ObservedListAnnouncesEachChangeAfterMakingIt()
	{
		var list = new ObservedList<string>(new[] { "a" });
		var changes = new List<string>();
		// Each entry records the change kind, the added and removed items, and the count the
		// handler sees, which shows the list is already changed when the event fires.
		list.OnListChanged += c => changes.Add(c.ChangeType + " +" + string.Join(",", c.AddedItems) + " -" + string.Join(",", c.RemovedItems) + " " + list.Count);

		list.Add("b");
		// A sequence is read once: this one gives its items only the first time.
		int reads = 0;
		// Where yields c and d only while reads is below 2, so a second enumeration would add
		// nothing; the expected Insertion of c,d with count 4 shows the range is read once.
		list.AddRange(new[] { "c", "d" }.Where(s => reads++ < 2));
		list.Insert(0, "z");
		list[0] = "y";
		// Assigning the value already there raises no second Change event.
		list[0] = "y";
		Assert.False(list.Remove("nope"));
		Assert.True(list.Remove("c"));
		list.RemoveAt(0);
		// Failed removals, by a missing item or a bad index, raise no event.
		Assert.Throws<ArgumentOutOfRangeException>(() => list.RemoveAt(9));
		list.Clear();

		// The list goes from a to a b, then a b c d, z a b c d, y a b c d, y a b d, a b d and
		// empty, with one entry for each real change.
		Assert.Equal(new[]
		{
			"Insertion +b - 2", "Insertion +c,d - 4", "Insertion +z - 5", "Change +y -z 5",
			"Deletion + -c 4", "Deletion + -y 3", "Deletion + -a,b,d 0"
		}, changes);
	}

	[Fact]
	public void ObservedDictionaryAnnouncesOnlyWhatChanged()
	{
		var dictionary = new ObservedDictionary<string, int>();
		var changes = new List<string>();
		dictionary.OnDictionaryChanged += c => changes.Add(c.ChangeType + " +" + string.Join(",", c.AddedItems) + " -" + string.Join(",", c.RemovedItems) + " " + dictionary.Count);

		dictionary.Add("a", 1);
		dictionary.Add(new KeyValuePair<string, int>("b", 2));
		// A duplicate key throws and, like the two failed removes below, adds no entry.
		Assert.Throws<ArgumentException>(() => dictionary.Add("a", 5));
		// Removing a pair needs both key and value to match, so a with 9 stays.
		Assert.False(dictionary.Remove(new KeyValuePair<string, int>("a", 9)));
		Assert.False(dictionary.Remove("nope"));
		Assert.True(dictionary.Remove("a"));
		Assert.True(dictionary.Remove(new KeyValuePair<string, int>("b", 2)));
		dictionary.Add("c", 3);
		dictionary["d"] = 4;
		// A new value for an existing key is a Change carrying both pairs; setting the same value
		// again raises nothing.
		dictionary["d"] = 5;
		dictionary["d"] = 5;
		dictionary.Clear();

		Assert.Equal(new[]
		{
			"Insertion +[a, 1] - 1", "Insertion +[b, 2] - 2", "Deletion + -[a, 1] 1", "Deletion + -[b, 2] 0",
			"Insertion +[c, 3] - 1", "Insertion +[d, 4] - 2", "Change +[d, 5] -[d, 4] 2", "Deletion + -[d, 5],[c, 3] 0"
		}, changes);
	}

	[Fact]
	public void TimerCountsDownWholeSecondsAndExpiresOnce()
	{
		var timer = new Timer();
		int secondsChanged = 0, expired = 0;
		// Reset leaves the timer paused, so this first Update does not move it.
		timer.Reset(3f);
		timer.OnSecondsChanged += () => secondsChanged++;
		timer.OnTimerExpired += () => expired++;

		timer.Update(1f);
		Assert.Equal(3f, timer.Time);
		timer.Unpause();
		timer.Update(0.6f);
		// TimeInSeconds rounds up: 2.4 s left reads 3, and 1.4 s after the next update reads 2.
		Assert.Equal(3, timer.TimeInSeconds);
		timer.Update(1f);
		Assert.Equal(2, timer.TimeInSeconds);
		timer.AddTime(1f);
		// AddTime brings 1.4 back to 2.4, which reads 3 again.
		Assert.Equal(3, timer.TimeInSeconds);
		timer.Update(5f);
		timer.Update(5f);
		// The first big update stops at zero and expires; the second update and the negative
		// AddTime neither go below zero nor expire again.
		timer.AddTime(-1f);

		// Whole seconds changed three times: 3 to 2, 2 to 3 and 3 to 0. The 0.6 s step stayed
		// within 3.
		Assert.Equal(new object[] { 0f, 0, true, 1, 3 }, new object[] { timer.Time, timer.TimeInSeconds, timer.IsDone, expired, secondsChanged });
		timer.Reset(1f);
		Assert.False(timer.IsDone);
		Assert.Throws<ArgumentException>(() => timer.Reset(-1f));
	}

	[Fact]
	public void GeometryAndObjectHelpers()
	{
		// PolarVector2 wraps the azimuth into [-π, π) and converts both ways.
		Assert.Equal(-Mathf.PI / 2, new PolarVector2(1f, 3 * Mathf.PI / 2).azimuth, 4);
		Assert.Equal(-Mathf.PI, PolarVector2.Left.azimuth, 4);
		PolarVector2 polar = new Vector2(0f, 2f);
		Assert.Equal(2f, polar.radius, 4);
		Assert.Equal(Mathf.PI / 2, polar.azimuth, 4);
		Vector2 back = new PolarVector2(2f, Mathf.PI);
		Assert.Equal(-2f, back.x, 4);
		Assert.Equal(0f, back.y, 4);

		// Material offsets: relative moves, wrapped moves and one-axis sets.
		var material = new Material(Shader.Find("Standard"));
		int main = Shader.PropertyToID("_MainTex");
		material.SetTextureOffset("_MainTex", new Vector2(0.2f, 0.4f));
		material.OffsetTexture("_MainTex", new Vector2(0.1f, 0.1f));
		// Start at (0.2, 0.4); adding (0.1, 0.1) gives (0.3, 0.5); x then moves by -0.5 to -0.2
		// and wraps modulo 1 to 0.8.
		material.OffsetTextureX(main, -0.5f, 1f);
		// Unity's == on Vector2 compares within a small tolerance, which absorbs the rounding left
		// by wrapping.
		Assert.True(material.GetTextureOffset(main) == new Vector2(0.8f, 0.5f));
		material.OffsetTextureX("_MainTex", 0.4f, 1f);
		// x goes 0.8 + 0.4 = 1.2, which wraps to 0.2; y goes 0.5 + 0.25 = 0.75.
		material.OffsetTextureY(main, 0.25f);
		Assert.True(material.GetTextureOffset("_MainTex") == new Vector2(0.2f, 0.75f));
		material.SetTextureOffsetX(main, 3f);
		material.SetTextureOffsetY("_MainTex", 4f);
		// Setting one axis stores the value as given, with no wrapping.
		Assert.Equal(new Vector2(3f, 4f), material.GetTextureOffset("_MainTex"));

		// The nearest ancestor's component, or null.
		GameObject root = new GameObject("Root");
		CanvasGroup outer = root.AddComponent<CanvasGroup>();
		GameObject middle = new GameObject("Middle");
		middle.transform.SetParent(root.transform);
		CanvasGroup inner = middle.AddComponent<CanvasGroup>();
		GameObject leaf = new GameObject("Leaf");
		leaf.transform.SetParent(middle.transform);
		// The search stops at the nearest match, so it finds the middle's group and not the
		// root's.
		Assert.Same(inner, leaf.GetComponentInAncestor<CanvasGroup>());
		Assert.Null(leaf.GetComponentInAncestor<Camera>());
		Assert.Null(((GameObject)null).GetComponentInAncestor<CanvasGroup>());
		Assert.True(root.HasComponent<CanvasGroup>() && !leaf.HasComponent<CanvasGroup>());

		// A canvas group can stay visible yet ignore input.
		outer.DisableAllInteraction();
		Assert.Equal(new object[] { 1f, false, false }, new object[] { outer.alpha, outer.interactable, outer.blocksRaycasts });
		inner.HideAndDeactivate();
		Assert.Equal(new object[] { 0f, false, false }, new object[] { inner.alpha, inner.interactable, inner.blocksRaycasts });
		inner.ShowAndActivate();
		Assert.Equal(new object[] { 1f, true, true }, new object[] { inner.alpha, inner.interactable, inner.blocksRaycasts });
	}

	[Fact]
	public void CollectionHelpers()
	{
		var items = new List<object> { 1, null, "x" };
		// A null item prints as null, and an empty list gives an empty string even when a prefix
		// and suffix are asked for.
		Assert.Equal("1, null, x", items.ItemListToString(", "));
		Assert.Equal("[1;null;x]", items.ItemListToString(";", "[", "]"));
		Assert.Equal("", new List<int>().ItemListToString(", ", "[", "]"));
		Assert.True(new List<int>().IsEmpty() && !items.IsEmpty());

		var source = new List<int> { 1, 2 };
		int[] array = IEnumerableExtensions.ToArray(source);
		IList<int> copy = IEnumerableExtensions.ToList(source);
		source.Add(3);
		// Both copies were taken before 3 was added, so they stay 1, 2.
		Assert.Equal(new[] { 1, 2 }, array);
		Assert.Equal(new[] { 1, 2 }, copy);

		Assert.Equal(new[] { "a", "a", "a" }, ListGenerator.Repeat("a", 3));
		Assert.Throws<ArgumentOutOfRangeException>(() => ListGenerator.Repeat("a", -1));
		// Ranges stop before the end: 0 to 10 by 3 ends at 9, and 0 to 1 by 0.25 ends at 0.75.
		Assert.Equal(new[] { 0, 3, 6, 9 }, ListGenerator.IntegerRange(0, 10, 3));
		Assert.Equal(new[] { 0f, 0.25f, 0.5f, 0.75f }, ListGenerator.FloatRange(0f, 1f, 0.25f));

		// With no encoding given, the bytes are read as UTF-16, the form Encoding.Unicode writes.
		Assert.Equal("héllo", SpecificArrayExtensions.ToString(Encoding.Unicode.GetBytes("héllo")));
		Assert.Equal("héllo", Encoding.UTF8.GetBytes("héllo").ToString(StringExtensions.EncodingTypes.UTF8));
		Assert.Equal("hi", Encoding.ASCII.GetBytes("hi").ToString(StringExtensions.EncodingTypes.ASCII));
		// An encoding value the enum does not name throws InvalidOperationException.
		Assert.Throws<InvalidOperationException>(() => new byte[0].ToString((StringExtensions.EncodingTypes)9));

		// Reading a missing first key makes its table; asking with two keys never does.
		var table = new MultiKeyDictionary<string, int, string>();
		Assert.False(table.ContainsKey("a", 1));
		Assert.Empty(table);
		// Indexing by the first key alone creates its inner table, which the second index then
		// fills.
		table["a"][1] = "one";
		Assert.True(table.ContainsKey("a", 1) && !table.ContainsKey("a", 2));
		Assert.Equal("one", table["a"][1]);
	}

	[Fact]
	public void RealtimeResourceKeepsItsValuesInRange()
	{
		var energy = new RealtimeResource();
		Build.Set(energy, "chargeInterval", 600);
		Build.Set(energy, "chargableMaximum", 10);
		Build.Set(energy, "obtainableMaximum", 20);
		PropertyInfo current = typeof(RealtimeResource).GetProperty("CurrentValue");
		PropertyInfo seconds = typeof(RealtimeResource).GetProperty("SecondsToCharge");

		// The setters are reached by reflection, and CurrentValue is clamped to 0..20, the
		// obtainableMaximum.
		current.SetValue(energy, 25);
		Assert.Equal(20, energy.CurrentValue);
		// Charging is possible only below the chargableMaximum of 10: true at 0, false at 10 and
		// at 20.
		Assert.False(energy.IsCurrentlyChargable);
		current.SetValue(energy, -4);
		Assert.Equal(0, energy.CurrentValue);
		Assert.True(energy.IsCurrentlyChargable);
		current.SetValue(energy, 10);
		Assert.False(energy.IsCurrentlyChargable);
		// Seconds to the next charge are clamped to 0..chargeInterval, so 700 becomes 600 and -1
		// becomes 0.
		seconds.SetValue(energy, 700);
		Assert.Equal(600, energy.SecondsToCharge);
		seconds.SetValue(energy, -1);
		Assert.Equal(0, energy.SecondsToCharge);
	}

	[Fact]
	public void ResourcePathEqualsByLocation()
	{
		var resource = new ResourcePath(ResourceLocation.Resources, "Boxers/Boxer");
		var sameResource = new ResourcePath(ResourceLocation.Resources, "file:///other/", "Boxers/Boxer");
		var bundled = new ResourcePath(ResourceLocation.AssetBundle, "file:///a/", "Boxers/Boxer");
		var otherBundle = new ResourcePath(ResourceLocation.AssetBundle, "file:///b/", "Boxers/Boxer");

		// A Resources path ignores the bundle URI; a bundle path does not, and locations must match.
		Assert.True(resource.Equals(sameResource) && resource.GetHashCode() == sameResource.GetHashCode());
		Assert.False(bundled.Equals(otherBundle));
		Assert.False(resource.Equals(bundled) || bundled.Equals(resource));
		// A clone and a copy-constructed path both equal their source.
		Assert.True(bundled.Equals((ResourcePath)bundled.Clone()) && bundled.Equals(new ResourcePath(bundled)));
		Assert.False(bundled.Equals(null) || bundled.Equals("Boxers/Boxer"));
		var seen = new HashSet<ResourcePath> { resource, bundled };
		Assert.Contains(sameResource, seen);
		Assert.DoesNotContain(otherBundle, seen);
		Assert.Throws<NullReferenceException>(() => new ResourcePath(ResourceLocation.AssetBundle, "Boxers/Boxer").GetHashCode());
	}

	[Fact]
	public void IberianUtilsRoundTripsXmlAndCountsEpochMillis()
	{
		var saved = new SavedData { money = 4321 };
		byte[] xml = IberianUtils.SerializeObject(saved, typeof(SavedData));
		// The UTF-8 byte order mark, if one is written, is trimmed before checking for the XML
		// declaration.
		Assert.StartsWith("<?xml", Encoding.UTF8.GetString(xml).TrimStart('\uFEFF'));
		Assert.Equal(4321, ((SavedData)IberianUtils.DeserializeObject(xml, typeof(SavedData))).money);
		Assert.ThrowsAny<InvalidOperationException>(() => IberianUtils.DeserializeObject(Encoding.UTF8.GetBytes("not xml"), typeof(SavedData)));

		Assert.Equal(1500L, IberianUtils.CalculateEpochMillis(new DateTime(1970, 1, 1, 0, 0, 1, 500, DateTimeKind.Utc)));
		// Times before 1970 count back as negative milliseconds, while 1.5 s after the epoch is
		// 1500.
		Assert.Equal(-1000L, IberianUtils.CalculateEpochMillis(new DateTime(1969, 12, 31, 23, 59, 59, DateTimeKind.Utc)));

		var texture = new Texture2D(64, 32);
		Sprite sprite = IberianUtils.CreateSpriteFromTexture(texture);
		Assert.Same(texture, sprite.texture);
		// The sprite covers the whole 64 by 32 texture from the origin.
		Assert.Equal(new Rect(0f, 0f, 64f, 32f), sprite.rect);
	}
}
