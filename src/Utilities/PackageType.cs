namespace DorreRel.Utilities {

    /// <summary>
    /// Kind of bundle: a full product, or a patch whose bundle tag holds the target's version.
    /// </summary>
    public enum PackageType {
        Unknown,
        Product,
        Patch
    }

}
