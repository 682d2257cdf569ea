namespace ObvaRix.Mars.Engine.Core.Notifications
{
    /// <summary>
    /// Tracker keys of the goals a player works toward, kept apart from the TrackerColumns keys.
    /// </summary>
    public static class Goals
    {
        public const int CraftItem = 101;
        public const int CraftWeapon = 102;
        public const int UpgradeMachine = 103;
    }
}
