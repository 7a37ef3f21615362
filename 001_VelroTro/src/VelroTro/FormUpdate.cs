/*
 * Compares the running assembly's version with one read from a remote versions file and, if the
 * server's is newer, downloads an installer with a progress bar, starts it and asks the main form
 * to exit. When the form is shown, CheckVersions calls GetServerInformation synchronously, which
 * fills _currentServerVersion and _currentDownloadUrl, then sets the button's text and visibility
 * from the comparison. One WebClient serves both the blocking version fetch and the asynchronous
 * installer download, whose handlers are attached in the constructor. IsUpdate and the button text
 * together decide whether a click starts a download, cancels it or closes the form.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Windows.Forms;
using ValsaTo.Core;
using ValsaTo.Core.Forms;

namespace VelroTro
{
    public partial class FormUpdate : ValsaTo.Core.Forms.FormDialogBase
    {
        #region Variables

        private FrmFirst FormMain;
        /// <summary>
        /// Used only when the versions file gave no download URL.
        /// </summary>
        private const string _downloadUrl = "http://updates.example/files/valsato_setup.exe";
        private const string _versionFileUrl = "http://updates.example/files/versions.txt";
        private const string _fileName = "valsato_setup.exe";
        WebClient client;
        /// <summary>
        /// True while no download is running; UpdateNow sets it false and the completion handler
        /// sets it back.
        /// </summary>
        private bool IsUpdate = true;
        private const string _Update = "Update";
        private const string _Cancel = "Cancel";
        private const string _Close = "Close";
        private const string _UpdateNow = "Update Now";

        private string _currentDownloadUrl = "";
        private string _currentServerVersion = "";

        #endregion

        #region Constructors

        public FormUpdate(FrmFirst formMain)
        {
            InitializeComponent();

            //Organize labels and show to user
            lblVersion.Text = ValsaTo.Core.Helper.CurrentAssemblyVersion;

            client = new WebClient();
            client.DownloadProgressChanged += client_DownloadProgressChanged;
            client.DownloadFileCompleted += client_DownloadFileCompleted;

            FormMain = formMain;
        }

        #endregion

        #region Methods

        private void btnUpdateNow_Click(object sender, EventArgs e)
        {
            // Checked first because a finished, failed or cancelled download leaves IsUpdate true
            // with the text Close, so without this check a click would start the download again.
            if (btnUpdateNow.Text == _Close)
            {
                Close();
                return;
            }

            if (IsUpdate)
            {
                UpdateNow();
            }
            else
            {
                CancelUpdate();
            }
        }

        private void CancelUpdate()
        {
            // CancelAsync makes the WebClient raise DownloadFileCompleted with Cancelled set, and
            // that handler switches the button to Close.
            client.CancelAsync();
            pbDownloadFile.Value = 0;
        }

        private void UpdateNow()
        {
            string downloadUrl = _downloadUrl;

            if (!String.IsNullOrEmpty(_currentDownloadUrl))
            {
                downloadUrl = _currentDownloadUrl;
            }

            // The installer goes into the application folder under a fixed name, and the
            // completion handler starts that same path.
            client.DownloadFileAsync(new Uri(downloadUrl), ValsaTo.Core.Helper.ApplicationFolderPath + "\\" + _fileName);

            btnUpdateNow.Text = _Cancel;
            IsUpdate = false;
        }

        private void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            double bytesIn = e.BytesReceived;
            double totalBytes = e.TotalBytesToReceive;
            // TotalBytesToReceive is -1 when the server sends no length, so progress is skipped
            // rather than dividing by it; with a known length, 512 of 2048 bytes gives 25.
            if (totalBytes <= 0)
            {
                return;
            }
            double percentage = bytesIn / totalBytes * 100;
            pbDownloadFile.Value = (int)Math.Truncate(percentage);
        }

        private void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // The installer runs and the application exits only when the download succeeded; on
            // cancel or error the button just becomes Close.
            if (!e.Cancelled && e.Error == null)
            {
                System.Diagnostics.Process.Start(ValsaTo.Core.Helper.ApplicationFolderPath + "\\" + _fileName);
                FormMain.ExitApplication();
            }

            btnUpdateNow.Text = _Close;
            IsUpdate = true;
        }

        private void FormUpdate_Shown(object sender, EventArgs e)
        {
            CheckVersions();
        }

        public bool CheckVersions()
        {
            bool result = false;

            lblServerVersion.Text = "Checking last version...";
            btnUpdateNow.Visible = lblUpdateAvailable.Visible = false;
            // Lets the "Checking" text paint before the blocking DownloadString in
            // GetServerInformation.
            Application.DoEvents();

            GetServerInformation();

            lblServerVersion.Text = _currentServerVersion;

            ValsaTo.Core.Version currentVersion = new ValsaTo.Core.Version(ValsaTo.Core.Helper.CurrentAssemblyVersion);
            ValsaTo.Core.Version serverVersion = new ValsaTo.Core.Version(_currentServerVersion);

            if (serverVersion.Major > currentVersion.Major)
            {
                result = true;
                btnUpdateNow.Text = _UpdateNow;
                
            }
            else if (serverVersion.Major >= currentVersion.Major && serverVersion.Minor > currentVersion.Minor)
            {
                result = true;
                btnUpdateNow.Text = _UpdateNow;
            }
            else if (serverVersion.Major >= currentVersion.Major && serverVersion.Minor >= currentVersion.Minor && serverVersion.Revision > currentVersion.Revision)
            {
                result = true;
                btnUpdateNow.Text = _UpdateNow;
            }
            else if (serverVersion.Major >= currentVersion.Major && serverVersion.Minor >= currentVersion.Minor && serverVersion.Revision >= currentVersion.Revision && serverVersion.Build > currentVersion.Build)
            {
                result = true;
                btnUpdateNow.Text = _UpdateNow;
            }
            else
            {
                // The button is hidden below in this case, so the label is shown instead.
                btnUpdateNow.Text = _Close;
            }

            btnUpdateNow.Visible = result;
            lblUpdateAvailable.Visible = !result;

            return result;
        }

        private void GetServerInformation()
        {
            try
            {
                string versionsText = client.DownloadString(_versionFileUrl);
      
                // Format of versions.txt file in server
                // Version: 4.8.0.140
                // Url:<download url>

                //Get version info from file on server
                int startVersion = versionsText.IndexOf("Version:") + 8;
                // The +8 and +4 skip the "Version:" and "Url:" markers, and Trim drops the leading
                // space and any carriage return; the Version line needs a newline after it, or
                // Substring throws and is caught below.
                int versionEnd = versionsText.IndexOf("\n", startVersion);

                int startUrl = versionsText.IndexOf("Url:") + 4;
                int urlEnd = versionsText.IndexOf("\n", startUrl);
                // The Url line is the last one and may have no newline after it.
                if (urlEnd < 0)
                {
                    urlEnd = versionsText.Length;
                }
            
                _currentServerVersion = versionsText.Substring(startVersion, versionEnd - startVersion).Trim();
                _currentDownloadUrl = versionsText.Substring(startUrl, urlEnd - startUrl).Trim();
            }
            catch (Exception e)
            {
                // On failure the error is only logged and both fields keep their earlier values.
                ValsaTo.Core.Helper.Log.Error("Error while get version from server and parse it", e);
            }
        }

        #endregion
    }
}
