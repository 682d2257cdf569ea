/*
 * Declares one flat enum of named keys for analytic data fields, such as session, purchase,
 * nickname, ad, hardware and settings values, with no logic of its own.
 */
using UnityEngine;

namespace ObvaRix.Mars.Analytics
{
    public enum AnalyticDataNames
    {
        /// <summary>
        /// Members take implicit int values from zero in declaration order, so SessionNumber is 0
        /// and BoxType is 1; inserting or reordering members shifts every later value.
        /// </summary>
        SessionNumber,
        BoxType,
        PowerLevel,
        PurchaseId,
        BlueprinId,
        GameCount,
        AccauntId,
        AccauntType,
        ReceivedPoints,
        Level,
        Experience,
        NicknameChangeCount,
        NewNickname,
        OldNickname,
        PowerPoints,
        AssembleCount,
        MedKinCount,
        BoxCount,
        BlueprintCount,
        CountGameSave,
        HardCount,
        Health,
        NextBoxType,
        RceivedPoints,
        SoftCount,
        VictoryPoints,
        Rating,
        Killer,
        Body,
        AudioEffects,
        Head,
        Legs,
        NewItems,
        SlotsIds,
        Sound,
        Effects,
        UserName,
        Blueprints,
        CountFinishedGame,
        ErrorMessage,
        Place,
        HiveId,
        RewardResultsLevelUp,
        GraphicQuality,
        MemorySize,
        LeaderboardType,
        LeaderboardPosition,
        LockFps,
        ShadowsEnabled,
        AdCountViewed,
        AdPlace,
        AdCountStart,
        AwerageFps,
        ProcessorCount,
        ProcessorFrequency,
        PropsLevel,
        DailyRewardDay,
        DailyReward,
        SpinWheel,
        SoftWheel,
        HardWheel,
        QuestReward,
        CountSpawnedBoxes,
        SettingsCountCardForNextLevel,
        SettingsCountSoftForNextLevel,
        UsingInSlot,
        MatchMode,        
        /// <summary>
        /// As the last of sixty-eight members, AdditionalData has value 67; adding a name after it
        /// leaves all existing values unchanged.
        /// </summary>
        AdditionalData,
    }
}
