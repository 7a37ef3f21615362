namespace ValsaTo.Core
{
    /// <summary>
    /// A version text "Major.Minor.Revision.Build" split into numbers, in the order FormUpdate compares them;
    /// missing or unreadable parts are 0.
    /// </summary>
    public class Version
    {
        public int Major { get; }
        public int Minor { get; }
        public int Revision { get; }
        public int Build { get; }

        public Version(string version)
        {
            var parts = (version ?? string.Empty).Split('.');
            int Part(int i) => i < parts.Length && int.TryParse(parts[i], out var value) ? value : 0;
            Major = Part(0);
            Minor = Part(1);
            Revision = Part(2);
            Build = Part(3);
        }
    }
}
