namespace VelroTro.Applications
{
    /// <summary>
    /// A cleaner that the main window and the real-time cleaner can run.
    /// </summary>
    public interface IApplicationBase
    {
        void Clean();
    }

    /// <summary>
    /// A cleaner with its own, lighter clean for the real-time cleaner.
    /// </summary>
    public interface IApplicationRealTimeCleaner
    {
        void CleanForRealTimeCleaner();
    }
}
