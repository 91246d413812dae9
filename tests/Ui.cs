using System;
using System.Threading;
using System.Windows.Forms;

// Tests share the process-wide app-data variable (s8838) and open forms: run them one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Traversal.Tests
{
    internal static partial class Ui
    {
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
    }
}
