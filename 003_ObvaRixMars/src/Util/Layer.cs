namespace ObvaRix.Mars.Util
{
    /// <summary>
    /// Physics layers by index, as set up in the project's tag manager.
    /// </summary>
    public enum Layer
    {
        Default = 0,
        Player = 8
    }
}
