using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace ValsaTo.Core.ProblemsMessaging
{
    /// <summary>Helps display messages with a defined frequency</summary>
    public class ProblemMessageScheduler
    {
        /// <summary>Количество часов между показами сообщений</summary>
        static readonly int _hoursStep;

        /// <summary>Таймер для отображения сообщений о проблемах</summary>
        static readonly Timer _timerScheduler;

        /// <summary>
        /// Runs once before first use. It fixes the hour step for the process lifetime and hooks
        /// the exit and settings events.
        /// </summary>
        static ProblemMessageScheduler()
        {
            _timerScheduler = new Timer();
            _timerScheduler.Tick += OnTick;
            // Whole-hour step, with integer division: 8 alerts a day gives 3 hours, and 5 a day
            // gives 4 hours.
            _hoursStep = 24 / GetCountPerDay();

            Application.ApplicationExit += OnApplicationExit;
            ProblemsMessagingRepository.Default.PropertyChanged += OnSettingsPropertyChanged;
        }

        /// <summary>Get display frequency from the registry</summary>
        /// <returns>Display frequency within day in times</returns>
        private static int GetCountPerDay()
        {
            // The default of 8 applies when the registry key or value is absent.
            int countPerDay = 8;
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\WelreVan, Inc\ValsaTo"))
            {
                if (key != null)
                {
                    var perDay = key.GetValue("mscount") as string;
                    int parsed;
                    if (!string.IsNullOrEmpty(perDay) && int.TryParse(perDay, out parsed))
                    {
                        // Clamped to 1..24, so the hour step stays between 1 and 24. A value that
                        // is not a number keeps the default.
                        countPerDay = Math.Max(1, Math.Min(24, parsed));
                    }
                }
            }

            return countPerDay;
        }

        /// <summary>Event raises when application are going to be closed</summary>
        /// <param name="sender">Event raiser</param>
        /// <param name="eventArgs">Event arguments</param>
        private static void OnApplicationExit(object sender, EventArgs eventArgs)
        {
            // Persists the user-scoped settings (LastShow, LastProblem, InstallDateTime) so the
            // schedule survives restarts.
            ProblemsMessagingRepository.Default.Save();
        }

        /// <summary>Event raises after property value of object is changed</summary>
        /// <param name="sender">Event raiser</param>
        /// <param name="propertyChangedEventArgs">Event arguments</param>
        static void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only a change of the Problems flags reschedules; other settings changes are ignored.
            if (propertyChangedEventArgs.PropertyName == nameof(ProblemsMessagingRepository.Default.Problems))
            {
                UpdateTimer();
            }
        }

        /// <summary>Return installation time of application</summary>
        /// <returns>Installation time of application</returns>
        static DateTime GetInstalledTime()
        {
            // The first call records now as the install time. It is persisted only when Save runs.
            if (ProblemsMessagingRepository.Default.InstallDateTime == null)
            {
                ProblemsMessagingRepository.Default.InstallDateTime = DateTime.Now;
            }

            return ProblemsMessagingRepository.Default.InstallDateTime.Value;
        }

        /// <summary>Return frequency of displaying problems messages in the day which is running the application</summary>
        /// <returns>Frequency of displaying problems messages in corresponding day</returns>
        static TimeSpan GetCurrentPeriod()
        {
            var installationTimeSpan = DateTime.Now - GetInstalledTime();

            // Counts whole days since install. With a 3-hour step, alerts come every 3h on day 0,
            // every 6h on day 1, and every 12h afterwards.
            switch (installationTimeSpan.Days)
            {
                case 0:
                    return TimeSpan.FromHours(_hoursStep);
                case 1:
                    return TimeSpan.FromHours(_hoursStep * 2);
                default:
                    return TimeSpan.FromHours(_hoursStep * 4);
            }
        }

        /// <summary>Start reminding about problems</summary>
        public static void Start()
        {
            UpdateTimer();
        }

        /// <summary>Return the length of time until the next remind about problems</summary>
        /// <returns>The length of time until the next remind about problems</returns>
        static TimeSpan GetNextAllowAlertTimeSpan()
        {
            var timeSinceLastRemind = (DateTime.Now - ProblemsMessagingRepository.Default.LastShow);
            var remindingInterval = GetCurrentPeriod();
            // An overdue alert yields zero, so it fires as soon as the timer allows.
            if (timeSinceLastRemind > remindingInterval)
            {
                return TimeSpan.Zero;
            }

            return remindingInterval - timeSinceLastRemind;
        }

        /// <summary>Update timer with new interval</summary>
        static void UpdateTimerInterval()
        {
            var nextAllowAlertTimeSp = GetNextAllowAlertTimeSpan();
            // The longest period is 24h * 4 = 345,600,000 ms, which fits in an int.
            var intMs = (int)nextAllowAlertTimeSp.TotalMilliseconds;
            // Interval must be positive, so an overdue alert is scheduled 100 ms later instead.
            _timerScheduler.Interval = (intMs <= 0) ? 100 : intMs;
        }

        /// <summary>Update timer</summary>
        static void UpdateTimer()
        {
            // The interval is refreshed even when the timer is then stopped, so a later Start uses
            // it.
            UpdateTimerInterval();

            if (ProblemsMessagingRepository.Default.Problems == TrayMessageTypeEnum.NoProblems)
            {
                _timerScheduler.Stop();
                return;
            }

            _timerScheduler.Start();
        }

        /// <summary>Event raises when need to display the next problem message</summary>
        /// <param name="sender">Event raiser</param>
        /// <param name="e">Event arguments</param>
        private static void OnTick(object sender, EventArgs e)
        {
            // Stop first so the tick does not repeat while the message is built; UpdateTimer
            // restarts it with a fresh interval.
            _timerScheduler.Stop();

            if (ProblemsMessagingRepository.Default.Problems== TrayMessageTypeEnum.NoProblems)
            {
                return;
            }

            var valuesCollection = (TrayMessageTypeEnum[])Enum.GetValues(typeof(TrayMessageTypeEnum));
            var lastProblem = ProblemsMessagingRepository.Default.LastProblem;

            // Walks the bit flags round-robin from the last shown one, at most once per enum
            // value.
            for (var i = 0; i < valuesCollection.Length; ++i)
            {
                var lastProblemInt = (int)lastProblem;
                /* Меняем последний показанный на следующий по счету: */
                switch (lastProblemInt)
                {
                    case 0:
                        lastProblemInt = 1;
                        break;
                    default:
                        // The next flag is the next bit. If no enum member has that value, it
                        // wraps to 1; with members 1, 2, 4, 8, the value after 8 is 16, so it
                        // wraps to 1.
                        lastProblemInt <<= 1;
                        // Если следующее значение не соответствует значениям перечисления, берём первое возможное:
                        if (valuesCollection.Cast<int>().All(a => a != lastProblemInt))
                        {
                            lastProblemInt = 1;
                        }

                        break;
                }

                lastProblem = (TrayMessageTypeEnum)lastProblemInt;

                // Stops at the first flag present in the current Problems set.
                if ((ProblemsMessagingRepository.Default.Problems & lastProblem) == lastProblem)
                {
                    break;
                }
            }

            // Set before UpdateTimer so the next interval counts from this alert.
            ProblemsMessagingRepository.Default.LastShow = DateTime.Now;
            ProblemsMessagingRepository.Default.LastProblem = lastProblem;


            TrayMessageManager.ShowMessage(new TrayMessage(lastProblem));

            UpdateTimer();
        }
    }
}
