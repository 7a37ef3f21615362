namespace ValsaTo.Core.Forms.UserControls.DifferentView
{
    /// <summary>
    /// The three ways a report view can show its results.
    /// </summary>
    public enum DifferentViewType
    {
        Report,
        Images,
        DocumentsAndSites
    }

    /// <summary>
    /// Where a report view is in its analysis.
    /// </summary>
    public enum DifferentViewState
    {
        BeforeAnalyze,
        Processing,
        AfterAnalyze
    }

    /// <summary>
    /// A report view that the main window's view header switches between report, images and
    /// documents.
    /// </summary>
    public interface IDifferentView
    {
        void ViewChanged(object sender, DifferentViewHeader.ViewEventArgs e);

        DifferentViewType GetViewType();

        DifferentViewState GetViewState();

        bool ImagesExists();

        void ViewImageChanged(object sender, DifferentViewHeaderImages.ViewImagesEventArgs e);
    }
}
