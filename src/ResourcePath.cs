using System;

public enum ResourceLocation
{
    AssetBundle,
    Resources
}

/// <summary>
/// Where DynamicAssetManager finds an asset: a bundle's uri and the asset's name in it, or the
/// asset's path under Resources.
/// </summary>
[Serializable]
public class ResourcePath
{
    public ResourceLocation location;
    public string bundleUri;
    public string assetName;
}
