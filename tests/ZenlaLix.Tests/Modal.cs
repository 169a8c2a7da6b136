using System;
using System.Linq;
using System.Windows.Forms;

namespace ZenlaLix.Tests
{
	/// <summary>
	/// Acts on a modal form once it is open, from a timer that runs in its message loop.
	/// </summary>
	internal static class Modal
	{
		public static void When<T>(Action<T> action) where T : Form
		{
			When<T>(action, form => true);
		}

		/// <summary>Acts on the next TMessageBox shown.</summary>
		public static void WhenMessageBox(Action<Form> action)
		{
			When<Form>(action, form => form.GetType().Name == "TMessageBoxForm");
		}

		public static void When<T>(Action<T> action, Func<T, bool> match) where T : Form
		{
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && match(f));
				if (form == null)
					return;
				timer.Stop();
				timer.Dispose();
				action(form);
			};
			timer.Start();
		}

		/// <summary>Clicks the button named strButton on the next open form of type T.</summary>
		public static void Click<T>(string strButton) where T : Form
		{
			When<T>(form => Find<Button>(form, strButton).PerformClick());
		}

		public static TControl Find<TControl>(Control parent, string strName) where TControl : Control
		{
			return All(parent).OfType<TControl>().First(c => strName == null || c.Name == strName);
		}

		public static System.Collections.Generic.IEnumerable<Control> All(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control grandChild in All(child))
					yield return grandChild;
			}
		}
	}
}
