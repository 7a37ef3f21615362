using ValsaTo.Core;

namespace VelroTro.Applications
{
    /// <summary>
    /// Removes DAEMON Tools Lite's icon cache and the catalog of known image files.
    /// </summary>
    public class DaemonTools : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                // Delete icon cache and image catalog
                ModifyFileSystem.ClearDirectory(Helper.AppData + @"\DAEMON Tools Lite\IconsCache\", true, true);
                ModifyFileSystem.DeleteFile(Helper.AppData + @"\DAEMON Tools Lite\imageCatalog.xml");

                ApplicationBase.MakeStep(1);
            }
            catch (System.Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
