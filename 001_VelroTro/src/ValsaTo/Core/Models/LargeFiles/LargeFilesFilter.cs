namespace ValsaTo.Core.Models.LargeFiles
{
    /// <summary>Which kinds of files the large files list shows; LargeFilesList.Filter takes the names.</summary>
    public enum LargeFilesFilter
    {
        All,
        Images,
        Music,
        Videos,
        Compressed
    }
}
