/*
 * Defines XML-mapped asset bundle metadata: an AssetBundleResource wraps one VersionResource,
 * which carries an Id attribute, lists of dependency and asset names, and scene, encrypt and
 * unload flags.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    public class AssetBundleResource
    {
        [XmlElementAttribute("VersionResource")]
        public VersionResource versionResource;
    }
}

/// <summary>
/// バージョン情報
/// </summary>
public class VersionResource
{
    [XmlAttributeAttribute("Id")]
    public string id;

    [XmlArrayAttribute("Dependencies")]
    [XmlArrayItemAttribute("Dependency")]
    public List<string> dependencyList;

    [XmlArrayAttribute("Assets")]
    [XmlArrayItemAttribute("Asset")]
    public List<string> assetList;

    [XmlElementAttribute("IsScene")]
    public bool isScene;

    [XmlElementAttribute("Encrypt")]
    public bool encrypt;

    /// <summary>
    /// Stays true when the Unload element is missing, because XmlSerializer only overwrites fields
    /// whose elements it finds.
    /// </summary>
    [XmlElementAttribute("Unload")]
    public bool unload = true;
}
