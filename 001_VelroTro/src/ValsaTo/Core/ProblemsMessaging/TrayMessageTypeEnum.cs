using System;

namespace ValsaTo.Core.ProblemsMessaging
{
    /// <summary>
    /// The kinds of problem the tray messages report; NoProblems (also None) is the stored default.
    /// </summary>
    [Flags]
    public enum TrayMessageTypeEnum
    {
        NoProblems = 0,
        None = NoProblems,
        ErrorAffectingSpeed = 1,
        FreeDiscSpace = 2,
        PrivacyAtRisk = 4,
        UnusedAddons = 8
    }
}
