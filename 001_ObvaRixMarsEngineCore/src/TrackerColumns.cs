namespace ObvaRix.Mars.Engine.Core
{
    /// <summary>
    /// Tracker keys of a match. Besides these the reducers book 2 (items taken), 6 and 7
    /// (Resource1 and Resource2 gathered).
    /// </summary>
    public static class TrackerColumns
    {
        /// <summary>
        /// Damage dealt by shots and melee; Soft's damage rewards read it.
        /// </summary>
        public const int Damage = 1;
        public const int ItemDamage = 3;
        public const int Kill = 4;
    }
}
