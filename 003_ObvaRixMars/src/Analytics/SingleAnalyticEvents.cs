namespace ObvaRix.Mars.Analytics
{
    /// <summary>
    /// Events sent once per install or session; kept by number, so members are only added at the end.
    /// </summary>
    public enum SingleAnalyticEvents
    {
        ChangeSlots,
        CloseSettings,
        CloseTutorial,
        EndGame,
        InitialisedApp,
        LeaderboardOpen,
        LimitedChangeNickname,
        OpenBox,
        OpenCollections,
        OpenLoadingScene,
        OpenMenu,
        OpenSettings,
        OpenShop,
        SetQuality,
        ShowTutorial,
        SkipTimeByAd,
        SkipTimeByHard,
        StartGame,
        UpgradeBlueprints
    }
}
