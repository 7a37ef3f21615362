using System;
using System.Windows.Forms;
using Microsoft.Win32.TaskScheduler;

namespace ValsaTo.Core.ProblemsMessaging
{
    /// <summary>Wrapper на the Windows task scheduler class</summary>
    public static class WindowsSchedulerWrapper
    {
        /// <summary>Calendar next start of the application</summary>
        /// <param name="when">Date and time of next start of the application</param>
        public static void ScheduleNextLaunch(DateTime when)
        {
            // Removing the previous task first keeps at most one pending launch under this name.
            TryDeleteSchedule();

            using (var service = new TaskService())
            {
                TaskDefinition taskSchedule = service.NewTask();
                taskSchedule.RegistrationInfo.Description = @"ValsaTo scheduler";
                taskSchedule.Triggers.Add(new TimeTrigger(when));
                // Starts this same executable with the argument "sc".
                taskSchedule.Actions.Add(new ExecAction(Application.ExecutablePath, @"sc"));
                service.RootFolder.RegisterTaskDefinition(@"ValsaToScheduler", taskSchedule);
            } 
        }

        /// <summary>Tries to remove the created task scheduler</summary>
        public static void TryDeleteSchedule()
        {
            // Any failure is ignored, including when no task with this name exists.
            try
            {
                using (var service = new TaskService())
                {
                    service.RootFolder.DeleteTask(@"ValsaToScheduler");
                }
            }
            catch
            {
                
            }
        }
    }
}
