/*
 * Deletes Inkscape's extension-errors.log and clears its extensions folder under roaming
 * application data. It also deletes .log files from the icons, keys, palettes and templates
 * folders, then reports one progress step. The steps run in order, so one that throws stops the
 * rest and the error is logged.
 */
using System;
using ValsaTo.Core;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class InkScape : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyFileSystem.DeleteFile(ValsaTo.Core.Helper.AppData + @"\inkscape\extension-errors.log");
                ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.AppData + @"\inkscape\extensions\", true, true);
                ModifyFileSystem.DeleteFilesInDirectory(ValsaTo.Core.Helper.AppData + @"\inkscape\icons\", ".log");
                ModifyFileSystem.DeleteFilesInDirectory(ValsaTo.Core.Helper.AppData + @"\inkscape\keys\", ".log");
                ModifyFileSystem.DeleteFilesInDirectory(ValsaTo.Core.Helper.AppData + @"\inkscape\palettes\", ".log");
                ModifyFileSystem.DeleteFilesInDirectory(ValsaTo.Core.Helper.AppData + @"\inkscape\templates\", ".log");

                MakeStep();
            }
            catch (Exception ex)
            {
                ValsaTo.Core.Helper.Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
