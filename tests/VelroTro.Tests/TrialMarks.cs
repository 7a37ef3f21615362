using System;
using Microsoft.Win32;

namespace VelroTro.Tests
{
	/// <summary>
	/// The installer's marks of a fresh install, so Trial.Check starts the trial itself and the licence gate lets a
	/// job run. Dispose takes them away again and reads the licence state anew.
	/// </summary>
	internal sealed class TrialMarks : IDisposable
	{
		private readonly RegistryKey _machine;
		private readonly object _data;

		public TrialMarks()
		{
			using (var key = Registry.CurrentUser.CreateSubKey(@"Software\FC")) key.SetValue("NoTrial", "");
			_machine = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ValsaTo");
			_data = _machine.GetValue("Data");
			_machine.SetValue("Data", "ValsaTo");
			ValsaTo.Core.License.CheckActivationInformationFromHDD();
		}

		public void Dispose()
		{
			if (_data == null) _machine.DeleteValue("Data"); else _machine.SetValue("Data", _data);
			_machine.Dispose();
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\FC");
			ValsaTo.Core.License.CheckActivationInformationFromHDD();
		}
	}
}
