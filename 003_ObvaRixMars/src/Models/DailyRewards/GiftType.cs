using System;

namespace ObvaRix.Mars.Models.DailyRewards
{
    /// <summary>
    /// A gift can hold several kinds at once, so the kinds are flags.
    /// </summary>
    [Flags]
    public enum GiftType
    {
        None = 0,
        Soft = 1,
        Hard = 2,
        MedKit = 4,
        Chest = 8,
        Wheel = 16,
        SoftHard = Soft | Hard,
        MedKitSoft = MedKit | Soft,
        MedKitHard = MedKit | Hard
    }
}
