using System;
using System.Linq;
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
        /// <summary>
        /// A control created on the UI thread; Invoke on it runs work on that thread.
        /// </summary>
        private static readonly Control Marshal;
        private static readonly System.IO.TextWriter StandardOut = Console.Out;
        private static readonly string StartDirectory = Environment.CurrentDirectory;

        static Ui()
        {
            using var ready = new ManualResetEventSlim();
            Control marshal = null;
            var thread = new Thread(() =>
            {
                marshal = new Control();
                marshal.CreateControl();
                // Reading Handle forces the window handle to exist, which Invoke needs.
                var handle = marshal.Handle;
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            // Windows Forms and its COM-based controls need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Wait so Marshal is set before any test calls Invoke.
            ready.Wait();
            Marshal = marshal;
        }

        /// <summary>The tests' build folder (the runner's AppDomain may have another base folder).</summary>
        public static readonly string TestFolder = System.IO.Path.GetDirectoryName(typeof(Ui).Assembly.Location);

        public static void Run(Action body)
        {
            Exception failure = null;
            // Invoke blocks until the body has run on the UI thread. A failure is rethrown here
            // with its original stack.
            Marshal.Invoke((Action)(() =>
            {
                // Each test starts from no saved layout, whatever an earlier test's MainForm kept on closing
                System.IO.File.Delete(ApplicationClasses.GlobalVariable.BRIRIBEXStateFile);
                try { body(); }
                catch (Exception ex) { failure = ex; }
                finally
                {
                    // What a test leaves open goes now, while the display is still there
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                        form.Dispose();
                    // Runs pending finalizers now, so resources left by this test are released
                    // before the next one starts.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    // A console tab takes Console.Out over; the runner needs it back
                    Console.SetOut(StandardOut);
                    // and its trace listener and working folder
                    foreach (var listener in System.Diagnostics.Trace.Listeners.Cast<System.Diagnostics.TraceListener>()
                                 .Where(l => l.GetType().DeclaringType?.Name == "ConsoleContent").ToList())
                        System.Diagnostics.Trace.Listeners.Remove(listener);
                    Environment.CurrentDirectory = StartDirectory;
                }
            }));
            if (failure != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
        }

        /// <summary>Pumps the message loop until the condition holds or the time is up.</summary>
        public static bool WaitUntil(Func<bool> condition, int milliseconds = 5000)
        {
            // The condition is checked first, so a condition that already holds returns true
            // without waiting. A timeout returns false.
            var until = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.UtcNow > until) return false;
                // Tests run on the UI thread itself, so pumping here is what lets queued messages
                // and continuations make progress.
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return true;
        }
    }
}
