/*
 * Where an asset is loaded from: an asset bundle or Resources, each with a readable Description.
 */
using System.ComponentModel;

public enum ResourceLocation
{
	[Description("Asset bundle")]
	AssetBundle,
	[Description("Resource")]
	Resources
}
