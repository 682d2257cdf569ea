namespace ObvaRix.Mars.Navigation {
    /// <summary>
    /// The game's scenes; serialized by position, so the order stays Root, Menu, Hive.
    /// </summary>
    public enum WxScene {
        Root,
        Menu,
        Hive
    }
}
