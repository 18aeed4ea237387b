/*
 * Runs an action on the control's UI thread, using Invoke only when called from another thread.
 */
using System;
using System.Windows.Forms;

namespace InterfacePlatineTerminal
{
	public static class Extensions
	{
		public static void ExecuteThreadSafe(this Control control, Action action)
		{
			if (control.InvokeRequired)
				control.Invoke(action);
			else
				action();
		}
	}
}
