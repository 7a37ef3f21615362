using System.Windows.Forms;

namespace VelroTro
{
	/// <summary>
	/// Shows FrmLoad while the main window starts; the main window's load closes it.
	/// </summary>
	public static class SplashScreen
	{
		private static FrmLoad _form;

		public static void ShowSplashScreen()
		{
			if (_form != null)
			{
				return;
			}
			_form = new FrmLoad();
			_form.Show();
			Application.DoEvents();
		}

		/// <summary>
		/// Does nothing when no splash is shown.
		/// </summary>
		public static void Close()
		{
			if (_form == null)
			{
				return;
			}
			_form.Close();
			_form.Dispose();
			_form = null;
		}
	}
}
