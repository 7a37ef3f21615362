using System;
using System.Collections.Generic;
using System.Linq;

namespace ValsaTo.Core.ProblemsMessaging
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed class ProblemsMessagingRepository : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>Возвращает перечень текущих проблем</summary>
        public IEnumerable<TrayMessageTypeEnum> GetCurrentProblems()
        {
            return ((TrayMessageTypeEnum[])Enum.GetValues(typeof(TrayMessageTypeEnum)))
                .Where(w => w != TrayMessageTypeEnum.NoProblems
                            && (Problems & w) == w);
        }

        private static ProblemsMessagingRepository defaultInstance = ((ProblemsMessagingRepository)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ProblemsMessagingRepository())));

        public static ProblemsMessagingRepository Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2015-07-01")]
        public global::System.DateTime LastShow
        {
            get
            {
                return ((global::System.DateTime)(this["LastShow"]));
            }
            set
            {
                this["LastShow"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NoProblems")]
        public global::ValsaTo.Core.ProblemsMessaging.TrayMessageTypeEnum LastProblem
        {
            get
            {
                return ((global::ValsaTo.Core.ProblemsMessaging.TrayMessageTypeEnum)(this["LastProblem"]));
            }
            set
            {
                this["LastProblem"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DiscSpaceToFree
        {
            get
            {
                return ((string)(this["DiscSpaceToFree"]));
            }
            set
            {
                this["DiscSpaceToFree"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CashedStatistic
        {
            get
            {
                return ((string)(this["CashedStatistic"]));
            }
            set
            {
                this["CashedStatistic"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NoProblems")]
        public global::ValsaTo.Core.ProblemsMessaging.TrayMessageTypeEnum Problems
        {
            get
            {
                return ((global::ValsaTo.Core.ProblemsMessaging.TrayMessageTypeEnum)(this["Problems"]));
            }
            set
            {
                this["Problems"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int AffectingSpeedCount
        {
            get
            {
                return ((int)(this["AffectingSpeedCount"]));
            }
            set
            {
                this["AffectingSpeedCount"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public string FreeDiscSpaceSize
        {
            get
            {
                return ((string)(this["FreeDiscSpaceSize"]));
            }
            set
            {
                this["FreeDiscSpaceSize"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Nullable<global::System.DateTime> InstallDateTime
        {
            get
            {
                return ((global::System.Nullable<global::System.DateTime>)(this["InstallDateTime"]));
            }
            set
            {
                this["InstallDateTime"] = value;
            }
        }
    }
}
