/*
 * Holds the fixed values a patient API client exchanges with the interop service: numeric result
 * codes, paths into the XML response envelope, fully qualified names of interop methods and the
 * element names used for request parameters. Every member is a compile-time constant, so its value
 * is copied into calling code when that code compiles.
 */
using System;
namespace AlnoLor
{
  
    public sealed class BelnoRaConstants
    {
        /// <summary>
        /// Numeric result codes; ReferToError is negative and sits outside the range 0 to 4 used by
        /// Fail through InvalidloginID.
        /// </summary>
        public const Int32 ReferToError = -1;
        public const Int32 Fail = 0;
        public const Int32 Success = 1;
        public const Int32 CertificateExpired = 2;
        public const Int32 Unsuccessful = 3;
        public const Int32 InvalidloginID = 4;
        /// <summary>
        /// AccessDenied and AccessAllowed reuse the values 2 and 1 of CertificateExpired and
        /// Success, so a bare number cannot tell the two sets apart; which meaning applies depends
        /// on the call that returned it.
        /// </summary>
        public const Int32 AccessDenied = 2;
        public const Int32 AccessAllowed = 1;


        /// <summary>
        /// Slash-separated paths from the EWDS root of a response. They mirror the request envelope
        /// built by BelnoRaFormattingHelper.FormatMessage, with ResponseBody and ResponseMethod in
        /// place of RequestBody and RequestMethod, and ContentPath points at the method's payload.
        /// </summary>
        public const String OutcomePath = "EWDS/ResponseBody/ResponseMethod/Outcome";
        public const String ExtendedDetailPath = "EWDS/ResponseBody/ResponseMethod/ResponseResult/ExtendedDetail";
        public const String SuccessPath = "EWDS/ResponseBody/ResponseMethod/ResponseResult/Success";
        public const String ContentPath = "EWDS/ResponseBody/ResponseMethod/Content";

        #region Interop Functions

        /// <summary>
        /// Fully qualified method names; FormatMessage escapes whichever one it is given and writes
        /// it into the Name element of the request's MethodDefinition.
        /// </summary>
        public const String GetOrganisation = "Altatec.Interop.PatientAPI.GetOrganisation";
        public const String GetPatientDemographics = "Altatec.Interop.PatientAPI.GetPatientDemographics";
        public const String GetMedicalRecord = "Altatec.Interop.PatientAPI.GetMedicalRecord";
        public const String GetEvents = "Altatec.Interop.PatientAPI.GetEvents";
        public const String GetAttachments = "Altatec.Interop.PatientAPI.GetAttachments";
        public const String GetCodedRecord = "Altatec.Interop.PatientAPI.GetCodedRecord";
        public const String GetMedicationIssues = "Altatec.Interop.PatientAPI.GetMedicationIssues";
        public const String GetPatientSequence = "Altatec.Interop.PatientAPI.GetPatientSequence";
        public const String GetChangedPatients = "Altatec.Interop.PatientAPI.GetChangedPatients";
        public const String GetChangedPatientsMR = "Altatec.Interop.PatientAPI.GetChangedPatientsMR";
        public const String GetBookedPatients = "Altatec.Interop.PatientAPI.GetBookedPatients";
        public const String GetArrivedPatients = "Altatec.Interop.PatientAPI.GetArrivedPatients";
        public const String GetSentInPatients = "Altatec.Interop.PatientAPI.GetSentInPatients";
        public const String GetCurrentUser = "Altatec.Interop.PatientAPI.GetCurrentUser";
        public const String GetMatchedPatients = "Altatec.Interop.PatientAPI.GetMatchedPatients";
        public const String SetAppointmentStatus = "Altatec.Interop.PatientAPI.SetAppointmentStatus";
        public const String GetListOfAvaliableOrganisations = "Altatec.Interop.PatientAPI.GetListOfAvaliableOrganisations";
        public const String GetBase64AttachmentData = "Altatec.Interop.PatientAPI.GetBase64AttachmentData";
        public const String FileRecord = "Altatec.Interop.PatientAPI.FileRecord";
        public const String AuthenticateExternalUser = "Altatec.Interop.PatientAPI.AuthenticateExternalUser";
        public const String AddAPIUser = "Altatec.Interop.PatientAPI.AddAPIUser";
        public const String AuthenticateAdminActivationUser = "Altatec.Interop.PatientAPI.AuthenticateAdminActivationUser";
        public const String AutoLogon = "Altatec.Interop.PatientAPI.AutoLogon";
        #endregion

        #region Parameters

        /// <summary>
        /// Wire names for request parameters. Given as a key to PatientApiFormatter.Add, a name
        /// becomes an XML element tag inside PatientAPI, so it must be a valid element name. Some
        /// differ from their constant names, as PatientId sends PatientNumber.
        /// </summary>
        public const String PatientId = "PatientNumber";
        public const String NoOfDays = "NoOfDays";
        public const String StartId = "StartId";
        public const String BatchSize = "BatchSize";
        public const String FromDate = "FromDate";
        public const String MinutesBefore = "MinutesBefore";
        public const String MinutesWithin = "MinutesWithin";
        public const String AppointmentSlotId = "SlotId";
        public const String StatusId = "StatusId";
        public const String DocumentId = "DocumentId";
        public const String AttachmentPath = "AttachmentPath";
        public const String AttachmentFile = "AttachmentFile";
        /// <summary>
        /// FormatMessage writes an element with this same name into the request header, where it
        /// carries a hash of the product GUID.
        /// </summary>
        public const String ExternalPartyKey = "ExternalPartyKey";
        public const String ValidateAltatecUser = "ValidateAltatecUser";
        public const String MrXml = "MrXml";
        public const String MatchedTerms = "MatchedTerms";
        public const String HashedId = "HashedId";
        public const String UserGuid = "UserGuid";
        /// <summary>
        /// Lowercase, unlike most parameter names; XML element names are case-sensitive, so this
        /// exact spelling is what the receiver sees.
        /// </summary>
        public const String UserName = "username";
        public const String UserPassword = "password";
        public const String CDB = "cdb";
        public const String UserInRoleId = "UserInRoleId";
        public const String CanAutoLogon = "AutoLogon";
        #endregion
    }
}
