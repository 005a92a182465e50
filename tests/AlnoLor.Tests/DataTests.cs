/*
 * Exercises each data call of the API against the Interop server run by the shared collection
 * fixture, after a logon with a partner login. xUnit builds a new instance for each test, so every
 * test gets its own session. The server's data is shared by all tests in the collection. Calls
 * write their XML, error and outcome into the three fields, and AssertSuccess checks them. Failing
 * calls are checked field by field instead, often only by how the error text ends.
 */
using System;
using System.IO;
using Xunit;

namespace AlnoLor.Tests
{
    /// <summary>
    /// The data methods, logged on with a partner login, against the Interop stand-in (stubs/data.xml)
    /// </summary>
    [Collection("Interop")]
    public class DataTests
    {
        private readonly PatientAccessALTATECWeb api;
        private readonly string session;
        /// <summary>
        /// Every call in a test uses these as its out or ref targets, so each check reads only what
        /// the latest call wrote. GetAttachments takes them by ref and receives them still null,
        /// because it is the first call of its test.
        /// </summary>
        private object xml, error, outcome;

        public DataTests()
        {
            // Runs InitializeWithID with its dialog cancelled and then Logon, leaving the api
            // ready and session holding the id that each call below passes first.
            api = InteropStandIn.Connect("jbrown.partner", "Partner#1", out session);
        }

        /// <summary>
        /// Passes only when the call returned a boxed int 1, the outcome is the string "1" and
        /// every expected fragment occurs in the XML text. A string "1" or another numeric type
        /// fails int.Equals. The error is shown as the message when that first check fails.
        /// </summary>
        private void AssertSuccess(object result, params string[] expected)
        {
            Assert.True(1.Equals(result), "" + error);
            Assert.Equal("1", outcome);
            foreach (string text in expected)
                Assert.Contains(text, xml.ToString());
        }

        [Fact]
        public void GetOrganisation()
        {
            AssertSuccess(api.GetOrganisation(session, out xml, out error, out outcome), "<Code>A81001</Code>", "<Name>Riverside Medical Practice</Name>");
        }

        [Fact]
        public void GetPatientDemographics()
        {
            AssertSuccess(api.GetPatientDemographics(session, 1002, out xml, out error, out outcome), "<Forename>Tom</Forename>", "<DOB>1978-09-30</DOB>");
        }

        [Fact]
        public void GetMedicalRecordAndCodedRecord()
        {
            AssertSuccess(api.GetMedicalRecord(session, 1001, out xml, out error, out outcome), "Asthma</Problem>", "<Allergy>Penicillin</Allergy>");
            AssertSuccess(api.GetCodedRecord(session, 1002, out xml, out error, out outcome), ">C10</Code>");
        }

        [Fact]
        public void GetEventsAndMedicationIssuesKeepTheLastDays()
        {
            // The window in days runs from a fixed start date up to today, so it grows each day
            // but always reaches back to that date. The entry inside the window must appear and
            // the one outside it must be cut off.
            int days = (DateTime.Today - new DateTime(2024, 1, 1)).Days;
            AssertSuccess(api.GetEvents(session, 1001, days, out xml, out error, out outcome), "Asthma review");
            Assert.DoesNotContain("Blood pressure check", xml.ToString());
            AssertSuccess(api.GetMedicationIssues(session, 1001, days, out xml, out error, out outcome), "Salbutamol");
            Assert.DoesNotContain("Amoxicillin", xml.ToString());
        }

        [Fact]
        public void GetAttachmentsAndTheirData()
        {
            AssertSuccess(api.GetAttachments(session, 1001, ref xml, ref error, ref outcome), "DocumentId=\"D-1001-1\"", "FileName=\"discharge.txt\"");
            // This call takes the patient number as a string, unlike the calls around it.
            AssertSuccess(api.GetAttachmentData(session, "1003", out xml, out error, out outcome), "DocumentId=\"D-1003-1\"");
            AssertSuccess(api.GetBase64AttachmentData(session, 1003, "D-1003-1", out xml, out error, out outcome), "UmVmZXJyZWQgdG8gZGVybWF0b2xvZ3ku");

            // A document id that belongs to patient 1001 is refused for patient 1003, with outcome
            // "0" and an error naming the id.
            api.GetBase64AttachmentData(session, 1003, "D-1001-1", out xml, out error, out outcome);
            Assert.Equal("0", outcome);
            Assert.Equal("Unknown document D-1001-1", error);
        }

        [Fact]
        public void GetPatientSequenceTakesBatchFromStart()
        {
            // Starting at 1002 with a batch of 1 must return exactly that patient and neither
            // neighbour.
            AssertSuccess(api.GetPatientSequence(session, 1002, 1, out xml, out error, out outcome), "<PatientNumber>1002</PatientNumber>");
            Assert.DoesNotContain("1001", xml.ToString());
            Assert.DoesNotContain("1003", xml.ToString());
        }

        [Fact]
        public void GetChangedPatientsSinceDate()
        {
            // Only patients changed since the given day come back, here 1001 and 1003. The MR
            // variant also carries their medical record content.
            AssertSuccess(api.GetChangedPatients(session, "2026-01-01", out xml, out error, out outcome), "<PatientNumber>1001</PatientNumber>", "<PatientNumber>1003</PatientNumber>");
            Assert.DoesNotContain("1002", xml.ToString());
            AssertSuccess(api.GetChangedPatientsMR(session, "2026-01-01", out xml, out error, out outcome), "<PatientNumber>1001</PatientNumber>", "<Allergy>Penicillin</Allergy>");
            Assert.DoesNotContain("1002", xml.ToString());
        }

        [Fact]
        public void AppointmentListsByStatusAndTime()
        {
            // Each list shows the appointment with its own status: 501 booked, 502 arrived and 503
            // sent in. With these arguments 504 must stay out of the booked list.
            AssertSuccess(api.GetBookedPatients(session, 60, 0, out xml, out error, out outcome), "Id=\"501\"");
            Assert.DoesNotContain("Id=\"504\"", xml.ToString());
            AssertSuccess(api.GetArrived(session, 60, 60, 0, out xml, out error, out outcome), "Id=\"502\"");
            AssertSuccess(api.GetSentIn(session, 60, 0, 0, out xml, out error, out outcome), "Id=\"503\"");
        }

        [Fact]
        public void SetAppointmentStatusArrivedIsSeenByGetArrived()
        {
            // Status 0 moves appointment 504 into the arrived list, found here with a first
            // argument of 700 rather than 60. The change stays on the server that the collection's
            // other tests share.
            Assert.Equal(1, api.SetAppointmentStatus(session, 504, 0, out error, out outcome));
            AssertSuccess(api.GetArrived(session, 700, 0, 0, out xml, out error, out outcome), "Id=\"504\"");

            // An unknown appointment returns 0 with outcome "3".
            Assert.Equal(0, api.SetAppointmentStatus(session, 999, 0, out error, out outcome));
            Assert.Equal("3", outcome);
        }

        [Fact]
        public void GetCurrentUserWithoutFrameFails()
        {
            // With no frame running there is no current user, so the call returns 0 with outcome
            // "3".
            Assert.Equal(0, api.GetCurrentUser(session, out xml, out error, out outcome));
            Assert.Equal("3", outcome);
            Assert.Equal("Unknown user " + Guid.Empty, error);
        }

        [Fact]
        public void GetMatchedPatientMatchesEveryTerm()
        {
            // Every term must hold, so 1002 is returned and 1001 must be absent.
            AssertSuccess(api.GetMatchedPatient(session, "<Surname>reid</Surname><Sex>M</Sex>", out xml, out error, out outcome), "<PatientNumber>1002</PatientNumber>");
            Assert.DoesNotContain("1001", xml.ToString());
        }

        [Fact]
        public void FileRecordIsAddedToMedicalRecordWithAttachments()
        {
            // A folder named by a new Guid keeps this run's file apart from any other; the one
            // file in it is what FileRecord attaches.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "photo.txt"), "rash");

            // Filing succeeds with the password "PASS" and a PatientID in the XML equal to the
            // patient argument. The note, the file name and the file data then appear in patient
            // 1003's medical record.
            object result = api.FileRecord(session, "PASS", "1003", "<Consultation PatientID=\"1003\"><Note>Seen for rash</Note></Consultation>", folder, out error, out outcome);
            Assert.True(1.Equals(result), "" + error);
            AssertSuccess(api.GetMedicalRecord(session, 1003, out xml, out error, out outcome), "Seen for rash", "<FileName>photo.txt</FileName>", "<Data>cmFzaA==</Data>");
        }

        [Fact]
        public void FileRecordRefusesWrongPasswordAndOtherPatient()
        {
            // The password check is case-sensitive: "pass" is refused where "PASS" succeeds, and
            // the outcome is "-1".
            api.FileRecord(session, "pass", "1003", "<Consultation PatientID=\"1003\" />", "", out error, out outcome);
            Assert.Equal("-1", outcome);
            Assert.EndsWith("Error = Invalid filing password", (string)error);

            // A correct password still fails when the XML names patient 1001 while the call passes
            // 1003.
            api.FileRecord(session, "PASS", "1003", "<Consultation PatientID=\"1001\" />", "", out error, out outcome);
            Assert.Equal("-1", outcome);
            Assert.EndsWith("Error = PatientID in XML does not match PatientID passed through", (string)error);
        }

        [Fact]
        public void CallErrors()
        {
            // An unknown session id returns 0, and an unknown patient on a valid session returns 0
            // with outcome "3".
            Assert.Equal(0, api.GetPatientDemographics("other-session", 1002, out xml, out error, out outcome));
            Assert.EndsWith("Error = The Session has expired or is not valid. A new Logon must be performed", (string)error);

            Assert.Equal(0, api.GetPatientDemographics(session, 9999, out xml, out error, out outcome));
            Assert.Equal("3", outcome);
            Assert.Equal("Unknown patient 9999", error);
        }

        [Fact]
        public void LogonWithWrongPasswordFails()
        {
            object other;
            // Logon with the clinical password instead of the partner one is refused. Here the
            // outcome is compared with int values, not the strings the data calls give, so on this
            // path it is a boxed int.
            Assert.Equal(0, api.Logon(InteropStandIn.ProductId, "jbrown.partner", "Clinic#1", out other, out error, out outcome));
            Assert.Equal(3, outcome);
            Assert.Equal("Username or Password Invalid - Please use your Partner Product Password and not the clinical Password", error);

            // the refused logon ends the session and the keys of the one before
            Assert.Null(api.GetOrganisation(session, out xml, out error, out outcome));
            Assert.Equal(4, outcome);
        }

        [Fact]
        public void UserLackingKeyHasNoAccess()
        {
            string other;
            // A second partner login whose keys lack this function gets a null result, int outcome
            // 4 and the access-rights error.
            PatientAccessALTATECWeb receptionist = InteropStandIn.Connect("mgreen.partner", "Partner#2", out other);
            Assert.Null(receptionist.GetOrganisation(other, out xml, out error, out outcome));
            Assert.Equal(4, outcome);
            Assert.Equal("User does not have access rights to use this function", error);
        }
    }
}
