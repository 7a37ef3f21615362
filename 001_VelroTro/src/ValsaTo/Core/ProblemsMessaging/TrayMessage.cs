namespace ValsaTo.Core.ProblemsMessaging
{
    /// <summary>Problem message shown in the system tray</summary>
    public class TrayMessage
    {
        /// <summary>
        /// Both fields are set once in the constructor. ProblemsValue is an empty string when not
        /// passed.
        /// </summary>
        public readonly TrayMessageTypeEnum MessageType;
        public readonly string ProblemsValue;

        /// <summary>Tray message object constructor</summary>
        /// <param name="messageType">Type of problem message</param>
        /// <param name="problemsValue">Amount of problems</param>
        public TrayMessage(TrayMessageTypeEnum messageType, string problemsValue = "")
        {
            MessageType = messageType;
            ProblemsValue = problemsValue;
        }
    }
}
