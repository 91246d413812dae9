using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

// Tests share the process-wide app-data variable (s8838) and open forms: run them one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Traversal.Tests
{
    /// <summary>Helpers for driving forms the way the user does.</summary>
    internal static class Ui
    {
        internal static readonly BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        internal static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, Any).GetValue(o); }

        internal static object Call(object o, string method, params object[] args) { return o.GetType().GetMethod(method, Any).Invoke(o, args); }

        /// <summary>Pumps messages until the condition holds or the time is up.</summary>
        public static bool Pump(Func<bool> condition, int milliseconds = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return condition();
        }

        /// <summary>Runs the action on the first shown form of type T (a modal dialog opened next).</summary>
        internal static void OnDialog<T>(Action<T> action) where T : Form
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                timer.Stop();
                action(form);
            };
            timer.Start();
        }

        /// <summary>Points the program's app-data folder (s8838) and install folder (s8778) at a new temp folder.</summary>
        internal static void UseTempAppData()
        {
            string folder = Path.Combine(Path.GetTempPath(), "traversal-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("s8838", folder);
            Environment.SetEnvironmentVariable("s8778", folder);
        }
    }
}
