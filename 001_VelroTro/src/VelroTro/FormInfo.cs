using System.Windows.Forms;

namespace VelroTro
{
    /// <summary>
    /// The program's questions on stopping a scan, on exit and when the trial has expired. Each
    /// returns the answer its caller tests: Yes stops a scan; Ignore stays, Retry registers;
    /// Cancel stays.
    /// </summary>
    public static class FormInfo
    {
        public static DialogResult ShowAreYouSureToStopScan()
        {
            return FormMessage.Show("A scan is running. Do you want to stop it and exit?", Application.ProductName,
                FormMessage.Button("Yes", DialogResult.Yes), FormMessage.Button("No", DialogResult.No));
        }

        public static DialogResult ShowWaitTrial()
        {
            return FormMessage.Show("Your trial version cleans your computer only while the trial lasts. Register now to keep it clean and fast.",
                Application.ProductName, FormMessage.Button("Register now", DialogResult.Retry),
                FormMessage.Button("Exit", DialogResult.OK), FormMessage.Button("Stay", DialogResult.Ignore));
        }

        public static DialogResult ShowWaitNotTrial()
        {
            return FormMessage.Show("The analysis found problems that the free version cannot fix. Upgrade to the full version to fix them.",
                Application.ProductName, FormMessage.Button("Upgrade now", DialogResult.Retry),
                FormMessage.Button("Exit", DialogResult.OK), FormMessage.Button("Stay", DialogResult.Ignore));
        }

        public static DialogResult ShowAreYouSureToExit()
        {
            return FormMessage.Show("Are you sure you want to exit?", Application.ProductName,
                FormMessage.Button("Exit", DialogResult.OK), FormMessage.Button("Cancel", DialogResult.Cancel));
        }

        public static DialogResult ShowWelcomeTrialExpired()
        {
            return FormMessage.Show("Your trial period has expired. Register to go on using all features.", Application.ProductName,
                FormMessage.Button("Register now", DialogResult.Retry), FormMessage.Button("Close", DialogResult.Cancel));
        }
    }
}
