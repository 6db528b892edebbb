using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace StockTaker.Tests
{
	/// <summary>
	/// Drives the program's forms as a user would: clicks, answers to message boxes and dialogs,
	/// and a message pump while the program waits on the web service.
	/// </summary>
	public static class Ui
	{
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly System.Windows.Forms.Timer s_Timer = new System.Windows.Forms.Timer();
		static readonly List<Func<Form, bool>> s_Handlers = new List<Func<Form, bool>>();

		/// <summary>Texts of the message boxes shown, in order.</summary>
		public static readonly List<string> Messages = new List<string>();
		/// <summary>Answers given to the next message boxes; the default button when empty.</summary>
		public static readonly Queue<DialogResult> Answers = new Queue<DialogResult>();
		public static readonly List<Exception> Errors = new List<Exception>();

		static Ui()
		{
			Application.ThreadException += (s, e) => Errors.Add(e.Exception);
			s_Timer.Interval = 50;
			s_Timer.Tick += OnTick;
			s_Timer.Start();
		}

		public static void Reset()
		{
			foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
				f.Dispose();
			Messages.Clear();
			Answers.Clear();
			Errors.Clear();
			s_Handlers.Clear();
		}

		/// <summary>Runs act on the next shown form of type T (e.g. a modal dialog).</summary>
		public static void OnShown<T>(Action<T> act) where T : Form
		{
			s_Handlers.Add(f =>
			{
				if (!(f is T) || !f.Visible) return false;
				// Run outside the timer's tick, so that a message box the action raises is answered too
				f.BeginInvoke((MethodInvoker)(() => act((T)f)));
				return true;
			});
		}

		static void OnTick(object sender, EventArgs e)
		{
			foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
			{
				if (f.GetType().Name == "MessageBoxForm")
				{
					if (!f.Visible) continue;
					Messages.Add((string)f.GetType().GetField("msgbox_text", Any).GetValue(f));
					MessageBoxButtons buttons = (MessageBoxButtons)f.GetType().GetField("msgbox_buttons", Any).GetValue(f);
					f.DialogResult = Answers.Count > 0 ? Answers.Dequeue()
						: buttons == MessageBoxButtons.YesNo || buttons == MessageBoxButtons.YesNoCancel ? DialogResult.Yes : DialogResult.OK;
					continue;
				}
				Func<Form, bool> handler = s_Handlers.FirstOrDefault(h => h(f));
				if (handler != null)
					s_Handlers.Remove(handler);
			}
		}

		/// <summary>Pumps messages until the condition holds (fails after the timeout).</summary>
		public static void Until(Func<bool> condition, int timeoutMs = 20000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
			while (!condition())
			{
				Assert.True(DateTime.Now < end, "timed out; messages: " + string.Join(" | ", Messages));
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		public static void Pump(int ms)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			while (DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		public static T Get<T>(object owner, string field)
		{
			return (T)owner.GetType().GetField(field, Any).GetValue(owner);
		}

		public static Control Ctl(object owner, string field)
		{
			return Get<Control>(owner, field);
		}

		/// <summary>Clicks the control held in the owner's field.</summary>
		public static void Click(object owner, string field)
		{
			Click(Ctl(owner, field));
		}

		public static void Click(Control control)
		{
			typeof(Control).GetMethod("OnClick", Any).Invoke(control, new object[] { EventArgs.Empty });
			Application.DoEvents();
		}

		/// <summary>The form comes to the front again (its Activated handlers run).</summary>
		public static void Activate(Form form)
		{
			typeof(Form).GetMethod("OnActivated", Any).Invoke(form, new object[] { EventArgs.Empty });
			Application.DoEvents();
		}

		public static T Open<T>() where T : Form
		{
			return Application.OpenForms.OfType<T>().LastOrDefault(f => !f.IsDisposed);
		}

		/// <summary>Waits for a form of type T to be open and returns it.</summary>
		public static T WaitFor<T>(int timeoutMs = 20000) where T : Form
		{
			Until(() => Open<T>() != null, timeoutMs);
			return Open<T>();
		}
	}
}
