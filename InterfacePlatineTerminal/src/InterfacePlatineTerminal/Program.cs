/*
 * Starts the Windows Forms application on an STA thread: it sets the UI culture from the current
 * culture's LCID, enables visual styles and runs the main form until it closes.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace InterfacePlatineTerminal
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
			Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.LCID);
			Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new OBRELIA.Obdario.ConfigTool.CrashRemote.MainForm());
        }
    }
}
