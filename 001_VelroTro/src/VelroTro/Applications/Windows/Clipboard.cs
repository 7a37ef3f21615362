using System;
using System.Threading;
using ValsaTo.Core;

namespace VelroTro.Applications.Windows
{
    /// <summary>
    /// Empties the clipboard. Analysis only records the work, as the Internet Explorer journal does.
    /// </summary>
    public class Clipboard : ApplicationBase, IApplicationBase
    {
        private const string ClipboardWillBeCleared = "Clipboard will be cleared.";

        public void Clean()
        {
            try
            {
                if (Modify.CleanState == CleaningState.Clean)
                {
                    if (!Stats.CustomWork.WorksUserChoosesToSave.Contains(ClipboardWillBeCleared))
                    {
                        Clear();
                        Stats.InformMessages.Add("Clipboard cleared.");
                    }
                }
                else
                {
                    Stats.InformMessages.Add(ClipboardWillBeCleared);
                    Stats.CustomWork.Works.Add(ClipboardWillBeCleared);
                }
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }

        /// <summary>
        /// The clipboard needs a single-threaded apartment and the cleaners run on the form's worker
        /// thread, so the clipboard is cleared on a thread of its own and any error is rethrown here.
        /// </summary>
        private static void Clear()
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try { System.Windows.Forms.Clipboard.Clear(); }
                catch (Exception e) { error = e; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null) throw error;
        }
    }
}
