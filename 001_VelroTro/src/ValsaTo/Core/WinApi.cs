using System;
using System.Windows.Forms;

namespace ValsaTo.Core
{
    /// <summary>
    /// Window helpers for the problem messages.
    /// </summary>
    public static class WinApi
    {
        /// <summary>
        /// Restores the window if minimised and brings it in front of the others.
        /// </summary>
        public static void ShowToFront(IntPtr handle)
        {
            var form = Control.FromHandle(handle) as Form;
            if (form == null)
            {
                return;
            }
            if (form.WindowState == FormWindowState.Minimized)
            {
                form.WindowState = FormWindowState.Normal;
            }
            form.Show();
            form.Activate();
            form.BringToFront();
        }
    }
}
