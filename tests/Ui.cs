using System;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BRIRIBEX.Tests
{
    /// <summary>
    /// Runs test bodies on one Windows Forms thread with a message loop, as the program runs.
    /// </summary>
    internal static class Ui
    {
        private static readonly Control Marshal;

        static Ui()
        {
            using var ready = new ManualResetEventSlim();
            Control marshal = null;
            var thread = new Thread(() =>
            {
                marshal = new Control();
                marshal.CreateControl();
                var handle = marshal.Handle;
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            Marshal = marshal;
        }

        public static void Run(Action body)
        {
            Exception failure = null;
            Marshal.Invoke((Action)(() =>
            {
                try { body(); }
                catch (Exception ex) { failure = ex; }
            }));
            if (failure != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
        }

        /// <summary>Pumps the message loop until the condition holds or the time is up.</summary>
        public static bool WaitUntil(Func<bool> condition, int milliseconds = 5000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.UtcNow > until) return false;
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return true;
        }
    }
}
