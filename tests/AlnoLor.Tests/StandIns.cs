/*
 * Shared test helpers. A fixture runs the Interop start script before the collection's tests and
 * the stop script after them. A connect helper initializes and logs on, and a dialog answerer
 * drives the library's forms from a background thread. Scripts and the frame run with the
 * repository root, found by locating the solution file, as their working directory, so their
 * relative paths resolve.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlnoLor.Tests
{
    /// <summary>
    /// Starts the Interop stand-in (stubs/interop.sh) for the tests and logs callers on to it
    /// </summary>
    public sealed class InteropStandIn : IDisposable
    {
        public const string ProductId = "3F2504E0-4F89-41D3-9A0C-0305E82C3301";
        public static readonly string Root = FindRoot();
        public static readonly string Address = "localhost:" + (Environment.GetEnvironmentVariable("ALTATEC_INTEROP_PORT") ?? "5443");

        public InteropStandIn()
        {
            Run("bash", "stubs/interop.sh start");
        }

        public void Dispose()
        {
            Run("bash", "stubs/interop.sh stop");
        }

        /// <summary>
        /// InitializeWithID as a caller runs it first (its activation dialog cancelled), then Logon
        /// </summary>
        public static PatientAccessALTATECWeb Connect(string userName, string password, out string sessionId, out object initializeOutcome, out object logonOutcome)
        {
            PatientAccessALTATECWeb api = new PatientAccessALTATECWeb();
            object cdb, productName, version, loginId, error, session;
            // The answerer must start before InitializeWithID, because that call shows a modal
            // dialog. Cancelling the dialog gives initialize outcome "3". Wait then raises any
            // timeout or step failure from the task.
            Task dialogs = Dialogs.Answer(form => form.DialogResult = DialogResult.Cancel);
            api.InitializeWithID(0, Address, "", "", "5001", ProductId, out cdb, out productName, out version, out loginId, out error, out initializeOutcome, out session);
            Assert.True("3".Equals(initializeOutcome), "InitializeWithID: " + error);
            dialogs.Wait();
            api.Logon(ProductId, userName, password, out session, out error, out logonOutcome);
            sessionId = (string)session;
            return api;
        }

        public static PatientAccessALTATECWeb Connect(string userName, string password, out string sessionId)
        {
            object initializeOutcome, logonOutcome;
            return Connect(userName, password, out sessionId, out initializeOutcome, out logonOutcome);
        }

        public static Process Run(string file, string arguments, bool wait = true)
        {
            // With wait false the process is returned still running, as StartFrame needs.
            // Otherwise a non-zero exit code fails the test.
            Process process = Process.Start(new ProcessStartInfo(file, arguments) { WorkingDirectory = Root, UseShellExecute = false });
            if (wait)
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
            return process;
        }

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binary's folder until the solution file appears. Trimming '/'
            // makes GetDirectoryName drop one level on each pass.
            while (!File.Exists(Path.Combine(dir, "AlnoLor.slnx")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }
    }

    /// <summary>
    /// Tests marked Collection("Interop") share one InteropStandIn, created before the first of
    /// them and disposed after the last.
    /// </summary>
    [CollectionDefinition("Interop")]
    public class InteropCollection : ICollectionFixture<InteropStandIn>
    {
    }

    /// <summary>
    /// Answers the dialogs that the library shows: each step acts on the next visible form, on the form's own thread
    /// </summary>
    public static class Dialogs
    {
        public static Task Answer(params Action<Form>[] steps)
        {
            // LongRunning gives the loop its own thread, since it blocks in sleeps for as long as
            // the dialogs take.
            return Task.Factory.StartNew(() =>
            {
                foreach (Action<Form> step in steps)
                {
                    Form form = WaitFor(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible));
                    try
                    {
                        // Invoke runs the step on the thread that owns the form, because Windows
                        // Forms controls may only be touched from that thread.
                        form.Invoke((MethodInvoker)(() => step(form)));
                    }
                    catch (Exception)
                    {
                        // an unexpected dialog: cancel the dialogs that follow so that the call under test ends
                        Task.Factory.StartNew(() => { while (true) Cancel(WaitFor(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible))); });
                        throw;
                    }
                    // The lookup returns null while the same form is still visible and open, so
                    // polling goes on until it closes and the next step cannot act on it again.
                    WaitFor(() => form.Visible && Application.OpenForms.Cast<Form>().Contains(form) ? null : form);
                }
            }, TaskCreationOptions.LongRunning);
        }

        private static void Cancel(Form form)
        {
            form.Invoke((MethodInvoker)(() => form.DialogResult = DialogResult.Cancel));
            // The pause lets the cancelled form close before the endless canceller looks for the
            // next visible form.
            Thread.Sleep(200);
        }

        private static Form WaitFor(Func<Form> find)
        {
            // Up to 300 polls of 100 ms, about 30 seconds. An InvalidOperationException from
            // enumerating OpenForms while forms open or close only causes a retry.
            for (int i = 0; i < 300; i++)
            {
                try
                {
                    Form form = find();
                    if (form != null)
                        return form;
                }
                catch (InvalidOperationException)
                {
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("No dialog appeared or closed");
        }
    }
}
