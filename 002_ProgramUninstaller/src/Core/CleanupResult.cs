/*
 * Gathers the outcome of each cleaned item in a dictionary keyed by its path or registry key,
 * where each CleanupObject records its kind, success, message, size and entry names; Combine
 * merges another result into this one.
 */
using System.Collections.Generic;
using System.Linq;

namespace ProgramUninstaller.Core
{
    public class CleanupResult
    {
        public CleanupResult()
        {
            Results = new Dictionary<string, CleanupObject>();
        }
        public Dictionary<string, CleanupObject> Results { get; set; }

        public enum CleanupObjectType
        {
            File,Directory,Registry
        }
        public class CleanupObject
        {
            public bool IsCleanupSuccessful { get; set; }
            public CleanupObjectType CleanupObjectType { get; set; }
            public string Message { get; set; }

            public Microsoft.Win32.RegistryKey BaseKey { get; set; }

            // In bytes
            public long Size { get; set; }
            public string Files { get; set; }
        }

        public void Combine(CleanupResult anotherCleanupResult)
        {
            // Keys already present keep their entry, so when both results hold the same path the
            // entry of the result being merged into wins.
            foreach (var result in anotherCleanupResult.Results.Where(result => !Results.ContainsKey(result.Key)))
            {
                Results.Add(result.Key, result.Value);
            }
        }
    }
}
