/*
 * Partner products call PatientAccessALTATECWeb through this COM contract. It is a dual interface,
 * so clients can bind early through the vtable or late through IDispatch. An empty IDispatch
 * interface sits beside it for events. Most calls return an object and pass back their data, an
 * error text and an outcome through out parameters typed object, which callers cast. As in the
 * example program, a session starts with InitializeWithID, then Logon returns the session id that
 * data calls such as GetPatientDemographics take as their first argument.
 */
using System;
using System.Runtime.InteropServices;

namespace AlnoLor
{
    /// <summary>
    /// COM interface of PatientAccessALTATECWeb
    /// </summary>
    [ComVisible(true), Guid("0D3C8A52-6E1B-4F7A-9C21-5B8E3F4A7D10"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPatientAccessAltatecWeb
    {
        /// <summary>
        /// Because the interface is dual, its Guid and the order of these members fix the vtable
        /// that early-bound clients use. Adding, removing or reordering members breaks those
        /// clients unless the Guid changes too.
        /// </summary>
        void CheckSessionId(string sessionId);
        object Initialize(int applicationType, String address, String uci, String volumeGroup, String databaseName, out object cdb, out object productName, out object version, out object loginID, out object error, out object outcome);
        /// <summary>
        /// This is Initialize plus a productId input and a sessionId out parameter. In the
        /// activation tests, a refused activation returns 0 with outcome set to the string "3".
        /// </summary>
        object InitializeWithID(int applicationType, String address, String uci, String volumeGroup, String databaseName, String productId, out object cdb, out object productName, out object version, out object loginID, out object error, out object outcome, out object sessionId);
        string ExecuteDataCall(string payload);
        /// <summary>
        /// In the example program, loginID receives the same product id argument that was given to
        /// InitializeWithID.
        /// </summary>
        object Logon(String loginID, String userName, String password, out object sessionId, out object error, out object outcome);
        object GetOrganisation(String sessionId, out object organisationXml, out object error, out object outcome);
        object GetPatientDemographics(String sessionId, int patientID, out object outputXml, out object error, out object outcome);
        object GetMedicalRecord(String sessionId, int patientID, out object medicalRecordXml, out object error, out object outcome);
        object GetEvents(String sessionId, int patientID, int NoOfDays, out object medicalRecordXml, out object error, out object outcome);
        /// <summary>
        /// Unlike the calls around it, this one takes ref parameters, so callers must pass
        /// initialised variables and the values they pass in reach the implementation.
        /// </summary>
        object GetAttachments(String sessionId, int PatientID, ref object matches, ref object error, ref object outcome);
        object GetCodedRecord(String sessionId, int patientID, out object medicalRecordXml, out object error, out object outcome);
        object GetMedicationIssues(String sessionId, int patientID, int noOfDays, out object medicalRecordXml, out object error, out object outcome);
        object GetPatientSequence(String sessionId, int startId, int batchSize, out object outputXml, out object error, out object outcome);
        object GetChangedPatients(String sessionId, String fromDate, out object outputXml, out object error, out object outcome);
        object GetChangedPatientsMR(String sessionId, String fromDate, out object outputXml, out object error, out object outcome);
        object GetBookedPatients(String sessionId, int minutesWithIn, int minutesBefore, out object outputXml, out object error, out object outcome);
        object GetArrived(String sessionId, int minutesWithin, int minutesBefore, int appsite, out object outputXml, out object error, out object outcome);
        object GetSentIn(String sessionId, int within, int before, int appsite, out object sentin, out object error, out object outcome);
        object GetCurrentUser(String sessionId, out object outputXml, out object error, out object outcome);
        object GetMatchedPatient(String sessionId, String matchedTerms, out object matchedLists, out object error, out object outcome);
        /// <summary>
        /// The only call that returns its result as a typed int rather than an object.
        /// </summary>
        object GetCurrentPatientID(String sessionId, out int patientId, out object error, out object outcome);
        object SetAppointmentStatus(String sessionId, int slotId, int statusId, out object error, out object outcome);
        /// <summary>
        /// Here patientID is a string, while most other calls take an int.
        /// </summary>
        object FileRecord(String sessionId, String accessPassword, String patientID, String fileXml, String attachmentPath, out object error, out object outcome);
        object GetBase64AttachmentData(String sessionId, int patientID, String documentId, out object xmlAttachment, out object error, out object outcome);
        object GetAttachmentData(String sessionId, String patientId, out object xmlAttachment, out object error, out object outcome);
        void Logout();
        /// <summary>
        /// Reports through a bool and an out string, not through the object out parameters used
        /// elsewhere.
        /// </summary>
        bool GetUserLoginDetails(out string Password);
        /// <summary>
        /// Read-only, so COM clients see only property getters.
        /// </summary>
        string ServerAddress { get; }
        string CurrentSessionID { get; }
        string CurrentDataBaseName { get; }
    }

    /// <summary>
    /// COM event interface of PatientAccessALTATECWeb; no events are raised
    /// </summary>
    [ComVisible(true), Guid("7A4E2B91-3C5D-4E6F-8A1B-2C3D4E5F6A70"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPatientAccessEventsAltatecWeb
    {
    }
}
