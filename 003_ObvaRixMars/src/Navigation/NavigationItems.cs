namespace ObvaRix.Mars.Navigation {
    /// <summary>
    /// The menu's navigable screens and popups; serialized by position.
    /// </summary>
    public enum NavigationItems {
        None,
        CollectionScreen,
        Shop,
        Settings,
        SkipBoxTimePopup
    }
}
