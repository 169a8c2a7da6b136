using System;
using System.Reflection;
using System.Windows.Forms;

namespace ZenlaLix.Tests
{
	/// <summary>
	/// Hands a control the mouse and key events a user's input raises.
	/// </summary>
	internal static class Input
	{
		public static void Raise(Control control, string strHandler, EventArgs e)
		{
			MethodInfo handler = control.GetType().GetMethod(strHandler, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null);
			handler.Invoke(control, new object[] { e });
		}

		/// <summary>strEvent: down, move or up.</summary>
		public static void Mouse(Control control, string strEvent, MouseButtons button, int x, int y)
		{
			string strHandler = strEvent == "down" ? "OnMouseDown" : strEvent == "move" ? "OnMouseMove" : "OnMouseUp";
			Raise(control, strHandler, new MouseEventArgs(button, 1, x, y, 0));
		}
	}
}
