using System;
using System.Windows.Forms;

namespace ConfigurationUtility
{
	static class Program
	{
		/// <summary>
		/// Starts the utility; the first argument "1" shows the Logs menu.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new ConfigurationUtility(args));
		}
	}
}
