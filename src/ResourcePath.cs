/// <summary>
/// Locates an asset either by name in Resources or by bundle URI plus asset name, and is the input
/// to DynamicAssetManager.LoadAssetAsync. Equality and hashing depend on location: for AssetBundle
/// the URI counts, otherwise only location and name are compared and only the name is hashed, so
/// two Resources paths with different bundleUri values are equal and hash alike. Clone is a shallow
/// member copy, and the parameterless constructor gives Resources with an empty name and a null
/// URI.
/// </summary>
[System.Serializable]
public class ResourcePath : System.ICloneable, System.IEquatable<ResourcePath>
{
	public ResourceLocation location;
	public string bundleUri;
	public string assetName;

	public ResourcePath()
	{
		this.location  = ResourceLocation.Resources;
		this.assetName = string.Empty;
	}

	public ResourcePath(ResourcePath other)
	{
		this.location  = other.location;
		this.bundleUri = other.bundleUri;
		this.assetName = other.assetName;
	}

	public ResourcePath(ResourceLocation location, string assetName)
	{
		this.location  = location;
		this.assetName = assetName;
	}

	public ResourcePath(ResourceLocation location, string bundleUri, string assetName)
	{
		this.location  = location;
		this.bundleUri = bundleUri;
		this.assetName = assetName;
	}

	public object Clone()
	{
		return this.MemberwiseClone();
	}

	public override bool Equals(object obj)
	{
		return obj is ResourcePath ? this.Equals((ResourcePath)obj) : false;
	}

	public bool Equals(ResourcePath other)
	{
		if(other != null)
		{
			switch(this.location)
			{
				case ResourceLocation.AssetBundle:
					return this.location == other.location && this.bundleUri == other.bundleUri && this.assetName == other.assetName;

				default:
					return this.location == other.location && this.assetName == other.assetName;
			}
		}

		return false;
	}

	public override int GetHashCode()
	{
		switch(this.location)
		{
			case ResourceLocation.AssetBundle:
				return this.bundleUri.GetHashCode() ^ this.assetName.GetHashCode();

			default:
				return this.assetName.GetHashCode();
		}
	}
}
