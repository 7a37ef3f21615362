/*
 * Cleans Windows Live by running the Mail cleaner and then the Messenger cleaner, then calling
 * MakeStep(1); an exception escaping either skips the rest and is logged.
 */
using System;

namespace VelroTro.Applications
{
  public class WindowsLive : ApplicationBase, IApplicationBase
  {
    public void Clean()
    {
      try
      {
        WindowsLiveMail mail = new WindowsLiveMail();
        mail.Clean();
        WindowsLiveMessenger messenger = new WindowsLiveMessenger();
        messenger.Clean();
        MakeStep(1);
      }
      catch (Exception exc)
      {
        ValsaTo.Core.Helper.Log.Error(this, exc);
      }
    }
  }
}
