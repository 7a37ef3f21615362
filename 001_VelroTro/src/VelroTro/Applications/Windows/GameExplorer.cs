using System;
using ValsaTo.Core;

namespace VelroTro.Applications.Windows
{
    /// <summary>
    /// Clears the Games Explorer's cache of game descriptions and thumbnails.
    /// </summary>
    public class GameExplorer : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyFileSystem.ClearDirectory(Helper.LocalAppData + @"\Microsoft\Windows\GameExplorer\", true, false);
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
