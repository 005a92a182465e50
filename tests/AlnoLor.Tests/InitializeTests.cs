/*
 * Calls the API on new instances outside the Interop collection, so no server or frame is started.
 * The tests cover a malformed product id, a call made without logon, a plain Initialize and
 * Dispose.
 */
using Xunit;

namespace AlnoLor.Tests
{
    public class InitializeTests
    {
        [Fact]
        public void InitializeWithIdRejectsProductIdThatIsNoGuid()
        {
            object cdb, productName, version, loginId, error, outcome, session;
            // A product id that does not parse as a Guid fails with result 0 and outcome "-1". The
            // error begins with the service URL built from the host argument and names the method.
            object result = new PatientAccessALTATECWeb().InitializeWithID(0, "clinical.example", "", "", "5001", "not-a-guid",
                out cdb, out productName, out version, out loginId, out error, out outcome, out session);
            Assert.Equal(0, result);
            Assert.Equal("-1", outcome);
            Assert.StartsWith("ALTATEC API Failed When Calling Clinical System https://clinical.example/Altatec.InteropService/Interop.asmx, Method InitializeWithID. Error = ", (string)error);
        }

        [Fact]
        public void GetCurrentPatientIdWithoutLogonFails()
        {
            int patientId;
            object error, outcome;
            object result = new PatientAccessALTATECWeb().GetCurrentPatientID("no-session", out patientId, out error, out outcome);
            Assert.Equal(0, result);
            Assert.Equal(-1, patientId);
            Assert.StartsWith("ALTATEC API Failed When Calling Clinical System", (string)error);
        }

        [Fact]
        public void InitializeAnswersWithoutClinicalSystem()
        {
            object cdb, productName, version, loginId, error, outcome;
            // Initialize with an empty host still answers result 1 and outcome "1".
            object result = new PatientAccessALTATECWeb().Initialize(0, "", "", "", "5001", out cdb, out productName, out version, out loginId, out error, out outcome);
            Assert.Equal(1, result);
            Assert.Equal("1", outcome);
        }

        [Fact]
        public void DisposeReleasesTheCertificateCallback()
        {
            // The callback captured before construction must be back in place after Dispose.
            var callback = System.Net.ServicePointManager.ServerCertificateValidationCallback;
            new PatientAccessALTATECWeb().Dispose();
            Assert.Equal(callback, System.Net.ServicePointManager.ServerCertificateValidationCallback);
        }
    }
}
