/*
 * Checks the calls that need the desktop frame process. Each test starts the frame built under the
 * repository root, passing a login and optionally an open patient, waits until it answers
 * messages, and kills it in a finally block. While the frame runs, calls take the current user and
 * patient from it, and a logon with empty credentials takes its access from the frame's user.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace AlnoLor.Tests
{
    /// <summary>
    /// Jobs that run through the ALTATEC Web desktop frame; each test starts and stops the frame stand-in (stubs/AltatecWeb)
    /// </summary>
    [Collection("Interop")]
    public class FrameTests
    {
        private object xml, error, outcome;

        private static Process StartFrame(string login, string patient = "")
        {
            string frame = Path.Combine(InteropStandIn.Root, "stubs/AltatecWeb/bin/Debug/net10.0/AltatecWeb");
            Process process = InteropStandIn.Run(frame, "stubs/data.xml " + login + " " + patient, false);
            // Polls up to 100 times at 100 ms, about ten seconds, until the frame answers a User
            // message with a Response. The process is returned even if it never answered.
            for (int i = 0; i < 100 && FrameMessaging.Send(ApiMessageType.User, 8092).RequestType != ApiMessageType.Response; i++)
                Thread.Sleep(100);
            return process;
        }

        private static void Stop(Process frame)
        {
            // Waiting for exit after Kill makes sure the frame is gone before the next frame or
            // the frameless check starts.
            frame.Kill();
            frame.WaitForExit();
        }

        [Fact]
        public void InitializeLogsOnThroughFrameAndKeysComeFromIt()
        {
            Process frame = StartFrame("mgreen");
            try
            {
                string session;
                object initializeOutcome, logonOutcome;
                // With empty credentials, Logon succeeds through the frame's user and the
                // session's rights follow that user. Demographics are let through and the
                // organisation is refused with outcome 4.
                PatientAccessALTATECWeb api = InteropStandIn.Connect("", "", out session, out initializeOutcome, out logonOutcome);
                Assert.Equal("3", initializeOutcome);
                Assert.Equal("1", logonOutcome);

                Assert.Equal(1, api.GetPatientDemographics(session, 1001, out xml, out error, out outcome));
                Assert.Contains("<Surname>Reid</Surname>", xml.ToString());
                Assert.Null(api.GetOrganisation(session, out xml, out error, out outcome));
                Assert.Equal(4, outcome);
            }
            finally
            {
                Stop(frame);
            }
        }

        [Fact]
        public void GetCurrentPatientId()
        {
            string session;
            int patientId;
            // The logon happens before any frame starts, so the session does not depend on one.
            // The three blocks then cover a frame with patient 1003 open, a frame with no patient,
            // and no frame; the last two give patient id -1.
            PatientAccessALTATECWeb api = InteropStandIn.Connect("jbrown.partner", "Partner#1", out session);

            Process frame = StartFrame("jbrown", "1003");
            try
            {
                Assert.Equal(1, api.GetCurrentPatientID(session, out patientId, out error, out outcome));
                Assert.Equal(1003, patientId);
                Assert.Equal(1, outcome);
            }
            finally
            {
                Stop(frame);
            }

            frame = StartFrame("jbrown");
            try
            {
                Assert.Equal(0, api.GetCurrentPatientID(session, out patientId, out error, out outcome));
                Assert.Equal(-1, patientId);
                Assert.EndsWith("Error = No patient is open in ALTATEC Web", (string)error);
            }
            finally
            {
                Stop(frame);
            }

            Assert.Equal(0, api.GetCurrentPatientID(session, out patientId, out error, out outcome));
            Assert.Equal(-1, patientId);
            Assert.Equal("ALTATECWeb is not running", error);
        }

        [Fact]
        public void GetCurrentUserFromFrame()
        {
            string session;
            PatientAccessALTATECWeb api = InteropStandIn.Connect("jbrown.partner", "Partner#1", out session);
            Process frame = StartFrame("swhite");
            try
            {
                // The current user comes from the frame's login, not from the partner login behind
                // the session.
                Assert.Equal(1, api.GetCurrentUser(session, out xml, out error, out outcome));
                Assert.Contains("<Name>Sara White</Name>", xml.ToString());
            }
            finally
            {
                Stop(frame);
            }
        }
    }
}
