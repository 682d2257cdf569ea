/*
 * Lists every analytics event the game reports, covering ads, rewards, currency gains and spends,
 * purchases, boxes and match results.
 */
namespace ObvaRix.Mars.Analytics
{
    /// <summary>
    /// Analytics events; a member's name is the event name sent.
    /// </summary>
    public enum AnalyticEvents
    {
        /// <summary>
        /// Renaming a member changes the event name reported, so anything keyed on the earlier name
        /// stops receiving it.
        /// </summary>
        AdFinishedVideo,
        AdStartVideo,
        AdditionalCardByAd,
        Error,
        FacebookAccount,
        FinishedGameResult,
        GetBlueprint,
        GetDailyReward,
        GetExperience,
        GetHard,
        GetHardFromLevelup,
        GetHardFromShop,
        GetRewardFromQuest,
        GetSoft,
        GetSoftFromBattle,
        GetSoftFromBox,
        GetSoftFromLevelUp,
        GetSoftFromShop,
        GetWheelDailyReward,
        MadePurchases,
        SpawnBox,
        SpendHard,
        SpendHardOnChangeNick,
        SpendHardOnPurchase,
        SpendHardOnSkipTime,
        SpendSoft,
        SpendSoftOnUpgrade,
        WheelSpinDailyReward
    }
}
