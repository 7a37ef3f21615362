/*
 * Turns a tray message's type into warning text and shows it in a popup on the main form, unless
 * the user has turned popups off. Counts and sizes come from the saved settings, not from the
 * message.
 */
using VelroTro;

namespace ValsaTo.Core.ProblemsMessaging
{
    /// <summary>Class manages messages in the system tray</summary>
    public static class TrayMessageManager
    {
        /// <summary>Shows problem message in the system tray</summary>
        public static void ShowMessage(TrayMessage message)
        {
            if (!FrmFirst.MainForm.ucSettings.ShowPopupTrayNotification)
            {
                return;
            }

            // Types without a case below, such as NoProblems, keep this empty text and still get a
            // popup.
            var messageText = string.Empty;
            
            switch (message.MessageType)
            {
                case TrayMessageTypeEnum.ErrorAffectingSpeed:
                    messageText = string.Format("Your computer has {0} issues affecting its speed!", ProblemsMessagingRepository.Default.AffectingSpeedCount);
                    break;
                case TrayMessageTypeEnum.FreeDiscSpace:
                    // FreeDiscSpaceSize is a stored string and is inserted as it is.
                    messageText = string.Format("Your can free up of {0} disk space!", ProblemsMessagingRepository.Default.FreeDiscSpaceSize);
                    break;
                case TrayMessageTypeEnum.PrivacyAtRisk:
                    messageText = "Your privacy may be at risk!";
                    break;
                case TrayMessageTypeEnum.UnusedAddons:
                    messageText = "Your browser has unused add-ons and extensions!";
                    break;
            }

            // The popup receives the message type along with the text.
            var problemTrayMessage = new ValsaTo.Core.Forms.UserControls.UcProblemTrayMessage(FrmFirst.MainForm, messageText, message.MessageType);
            problemTrayMessage.Show();
        }
    }
}
