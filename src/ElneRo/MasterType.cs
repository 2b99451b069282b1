namespace ElneRo
{
    /// <summary>
    /// The update groups of the master data; each group has its own version.
    /// </summary>
    public enum MasterType
    {
        Sometimes,
        Month,
        Daily,
        Idle,
        Char,
        Seldom,
        Trans,
    }
}
