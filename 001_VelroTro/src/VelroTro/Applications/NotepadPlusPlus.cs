using ValsaTo.Core;
using System;

namespace VelroTro.Applications
{
    /// <summary>
    /// Deletes the Notepad++ session file that lists files open at last exit.
    /// </summary>
    public class NotepadPlusPlus : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                // A failure is logged and the progress step is skipped.
                ModifyFileSystem.DeleteFile(Helper.AppData + @"\notepad++\session.xml");

                ApplicationBase.MakeStep(1);
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
