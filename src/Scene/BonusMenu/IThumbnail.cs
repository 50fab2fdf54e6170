namespace Scene.BonusMenu
{
    /// <summary>
    /// One entry of a thumbnail screen (a picture or movie of the album, a cast message), as
    /// ThumbnailManager reads it. An entry that has no use for a member returns an empty value.
    /// IsUnknown (a locked entry) is read by the manager too, to tell what can be opened.
    /// </summary>
    public interface IThumbnail
    {
        string ImageFile { get; set; }
        string SoundFile { get; set; }
        string MessageFile { get; set; }
        string Group { get; set; }
        string Thumbnail { get; set; }
        bool IsMovie { get; set; }
        string FileName { get; set; }
        bool IsUnknown { get; set; }
    }
}
