namespace Scene.BonusMenu
{
    /// <summary>
    /// One track or voice of the audio screens, as BonusAudioManager plays it: the file under its
    /// Resources path, the title shown, and whether it is still locked.
    /// </summary>
    public interface IAudio
    {
        string Title { get; }
        string FileName { get; }
        bool IsUnknown { get; }
    }
}
