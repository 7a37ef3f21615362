/*
 * Clears two Nero data folders, one under the user's local and one under the roaming
 * application-data path, each behind its own flag, then records one step.
 */
using ValsaTo.Core;
using System;

namespace VelroTro.Applications
{
  public class Nero : ApplicationBase, IApplicationBase
  {
    public void Clean()
    {
      Clean(true, true);
    }

    public void Clean(bool tempFiles = true, bool settings = true)
    {
      try
      {
        if (tempFiles)
        {
          ModifyFileSystem.ClearDirectory(Helper.LocalAppData + "\\Ahead\\Nero Home\\", true, true);
        }
        if (settings)
        {
          ModifyFileSystem.ClearDirectory(Helper.AppData + "\\Nero\\Nero8\\Nero StartSmart\\", true, true);
        }
        // Runs once whatever the flags are, even when both are false, but is skipped if a
        // ClearDirectory call throws.
        MakeStep(1);
      }
      catch (Exception exc)
      {
        Helper.Log.Error(Helper.LogMessages.UnknownException, exc);
      }
    }
  }
}
