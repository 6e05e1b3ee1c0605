using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace JallaNia.Tests
{
    /// <summary>Test helpers: data files, the message loop, private members, modal dialogs.</summary>
    static class Ui
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        public static string Data(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);

        /// <summary>Runs the message loop until the condition holds or the time is up.</summary>
        public static bool Pump(Func<bool> until = null, int ms = 1000)
        {
            var clock = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                if (until != null && until()) return true;
                Thread.Sleep(10);
            } while (clock.ElapsedMilliseconds < ms);
            return until == null;
        }

        public static T Get<T>(object target, string field)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
                if (type.GetField(field, Any | BindingFlags.DeclaredOnly) is FieldInfo info)
                    return (T)info.GetValue(target);
            throw new MissingFieldException(field);
        }

        /// <summary>The colour a control shows at a point (clamped to the control).</summary>
        public static int Shown(Control control, int x, int y)
        {
            using (var shot = new System.Drawing.Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(shot, new System.Drawing.Rectangle(System.Drawing.Point.Empty, control.Size));
                return shot.GetPixel(Math.Max(0, Math.Min(x, control.Width - 1)), Math.Max(0, Math.Min(y, control.Height - 1))).ToArgb();
            }
        }

        /// <summary>Sends a mouse message (WM_MOUSEMOVE 0x200, WM_LBUTTONDOWN 0x201, WM_LBUTTONUP 0x202) as the system does.</summary>
        public static void Mouse(Control control, int msg, int x, int y, int keys)
        {
            var m = Message.Create(control.Handle, msg, (IntPtr)keys, (IntPtr)((y << 16) | x));
            control.WindowTarget.OnMessage(ref m);
            Pump(ms: 30);
        }

        /// <summary>Calls a private method.</summary>
        public static void Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, Any).Invoke(target, args);

        /// <summary>Raises a control's event the way the control itself does (its protected OnXxx).</summary>
        public static void Raise(object target, string onMethod, EventArgs e) =>
            target.GetType().GetMethod(onMethod, Any, null, new[] { e.GetType() }, null).Invoke(target, new object[] { e });

        /// <summary>
        /// Runs an action; each modal dialog it opens is described (title and message) and handed to
        /// handle, or closed.
        /// </summary>
        public static List<string> Dialogs(Action action, Action<Form> handle = null)
        {
            var seen = new List<string>();
            var before = Application.OpenForms.Cast<Form>().ToList();
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !before.Contains(f)).ToList())
                {
                    before.Add(form);
                    var message = form.GetType().Name == "MessageBoxForm" ? Get<string>(form, "msgbox_text") : "";
                    seen.Add(form.Text + ": " + message);
                    if (handle != null) handle(form); else form.Close();
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            return seen;
        }
    }
}
