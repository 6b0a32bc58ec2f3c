namespace DorreRel.Utilities {

    /// <summary>
    /// What the wizard does with the bundle. The names are shown to the user, for example in
    /// "Install completed." and the "Installing" progress title.
    /// </summary>
    public enum PackageAction {
        Install,
        Upgrade,
        Uninstall
    }

}
