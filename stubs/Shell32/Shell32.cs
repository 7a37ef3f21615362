// Stand-in for the Shell32 COM interop types ("Microsoft Shell Controls And Automation"), which are
// generated from Windows' shell32.dll and are not in this source: only the members the uninstaller's
// leftover window names. There is no COM here, so Type.GetTypeFromProgID("Shell.Application") gives
// nothing and the callers take their own fallback.
using System.Collections;

namespace Shell32
{
    public interface Folder
    {
        FolderItem ParseName(string name);
    }

    public interface FolderItem
    {
        object GetLink { get; }

        FolderItemVerbs Verbs();
    }

    public interface FolderItemVerbs : IEnumerable
    {
    }

    public interface ShellLinkObject
    {
        string Path { get; }
    }
}
