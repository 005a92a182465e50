using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

namespace AlnoLor
{
    /// <summary>
    /// Allows access to the ALTATEC Web clinical system
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), Description("PatientAccess Object"), Guid("F2219670-C9C4-4853-A82F-C95F71BF5F0F"), ComVisible(true), ProgId("EM_PACC.PatientAccess"), ComSourceInterfaces(typeof(IPatientAccessAltatecWeb), typeof(IPatientAccessEventsAltatecWeb))]
    public class PatientAccessALTATECWeb : PatientAccessBase, IPatientAccessAltatecWeb, IPatientAccessEventsAltatecWeb
    {
        #region Private Declarations

        /// <summary>
        /// Key names compared against the user's security keys. This one guards the medical record,
        /// events, coded record and medication issues calls.
        /// </summary>
        string medicationRecordAccess = "VIEW_CARERECORD_SUMMARY";
        string patientFindAccess = "PATIENT_FIND";
        string appointmentBookAccess = "VIEW_APPOINTMENT_BOOK";
        string attachmentAccess = "VIEW_CLINICAL_DOCUMENTS";
        string organisationAccess = "CONFIG_VIEW_ORGANISATIONS";
        /// <summary>
        /// Set only by SetProductAccess after a successful AddAPIUser, and reset at the start of
        /// each InitializeWithID.
        /// </summary>
        bool bProductActivated = false;

        // is emisweb running
        bool bAltatecWebRunning = false;

        #endregion
        public PatientAccessALTATECWeb()
        {

        }

        public void CheckSessionId(string sessionId)
        {
            // Exact, case-sensitive string comparison with the id issued by InitializeWithID or
            // Logon. Any mismatch raises, and StandardCall turns that into outcome Fail.
            if (SessionId.ToString() != sessionId)
            {
                throw new Exception("The Session has expired or is not valid. A new Logon must be performed");
            }
        }

        /// <summary>
        /// Returns fixed values and sets no state. The API methods rely on InitializeWithID, which
        /// sets ProductId, CDB and the session.
        /// </summary>
        public object Initialize
        (
        int applicationType,
        String address,
        String uci,
        String volumeGroup,
        String databaseName,
        out object cdb,
        out object productName,
        out object version,
        out object loginID,
        out object error,
        out object outcome
        )
        {
            cdb = "1";
            productName = "Error";
            version = "1.0";
            loginID = string.Empty;
            error = "Error ";
            outcome = BelnoRaConstants.Success.ToString();

            return 1;
        }

        /// <summary>
        /// Returns product information to the calling application. Also connects
        /// PatientAccess to the correct database. This method MUST be called before any 
        /// more methods can be accessed
        /// </summary>
        /// <param name="applicationType">Type of application ALTATEC Web</param>
        /// <param name="address">The network address of the computer running ALTATEC Web</param>
        /// <param name="uci">MAG setting in ALTATEC Web</param>
        /// <param name="volumeGroup">CORE data volume name</param>
        /// <param name="databaseName">Value of the CDB parameter in ALTATEC Web</param>
        /// <param name="productId">Product id of the calling application</param>
        /// <param name="cdb">An output pararmeter containing the CDB value passed in the databaseName property</param>
        /// <param name="productName">ALTATEC Web</param>
        /// <param name="version">ALTATEC Web Version</param>
        /// <param name="loginID">Login ID for authorisation</param>
        /// <param name="error">Error Message</param>
        /// <param name="outcome">1 = success, 4 = authenticated</param>
        /// <param name="sessionId">Session id when the user was logged on automatically</param>
        /// <returns></returns>
        public object InitializeWithID
            (
            int applicationType,
            String address,
            String uci,
            String volumeGroup,
            String databaseName,
            String productId,
            out object cdb,
            out object productName,
            out object version,
            out object loginID,
            out object error,
            out object outcome,
            out object sessionId
            )
        {
            productName = "ALTATECWeb API";
            version = "1.0";
            sessionId = "";
            UserName = string.Empty;
            Password = string.Empty;
            InteropHost = address;
            // Lowercased before it is used as the Guid source, as loginID and as both LoadPfxFile
            // credentials, so the marker file hashes do not depend on the caller's letter case.
            productId = productId.ToLower();

            outcome = null;
            error = "";
            loginID = productId;

            try
            {
                ProductId = new Guid(productId);
                CDB = int.Parse(databaseName);
                cdb = CDB;
                // Reset on every call. Only SetProductAccess sets it, during an activation
                // triggered by LoadPfxFile below.
                bProductActivated = false;

                if (IsProcessOpen("AltatecWeb"))
                {
                    #region If we are calling through altatec web then we want to auto logon

                    PatientApiFormatter paramaters = new PatientApiFormatter();

                    PatientAPIMessage message = FrameMessaging.Send(ApiMessageType.User, altatecWebFramePort);

                    if (message.RequestType == ApiMessageType.Response)
                    {
                        // Without a Response, UserInRoleGuid keeps the value it already held, and
                        // that value is sent with the auto logon request.
                        UserInRoleGuid = new System.Guid(message.Parameters["UserInRoleGuid"]);
                    }

                    paramaters.Add(BelnoRaConstants.UserGuid, UserInRoleGuid.ToString());

                    paramaters.Add(BelnoRaConstants.CDB, CDB.ToString());

                    paramaters.Add(BelnoRaConstants.ExternalPartyKey, MD5Helper.InsecureHash(ProductId.ToString().ToLower()));

                    object response;
                    // Cleared so the AUTH test below sees only what ValidateXMLContent writes.
                    error = outcome = null;

                    response = ExecuteDataCall(FormatMessage(BelnoRaConstants.AutoLogon, paramaters));

                    Validator.ValidateXMLContent(ref response, ref error, ref outcome);

                    if (outcome.ToString() == ((int)ProductAccess.AUTH).ToString())
                        AutoLoggedOn = true;

                    // Set only here and never cleared in this class once set.
                    bAltatecWebRunning = true;

                    #endregion
                }

                #region Check that the product has been activated on this PC

                // The product id serves as both login and password for the activation marker. A
                // missing marker opens the activation dialogs before any session is issued.
                if ((LoadPfxFile(productId, productId, cdb.ToString(), bAltatecWebRunning)) == false)
                {
                    outcome = ((int)ProductAccess.FAIL).ToString();
                    loginID = null;
                    error = "Invalid Product ID or Product not sucessfully activated";
                    return 0;
                }

                #endregion

                #region Were we sucessfully logged on through emisweb

                // A session id is issued now, and AUTH is reported, in two cases: after an auto
                // logon through the frame (outcome AUTH), or after an activation completed during
                // this call (bProductActivated). In every other case outcome is SUCESS with an
                // empty session id, and the caller must call Logon before any method that checks
                // the session. outcome is still null here when the frame path did not run, hence
                // the null test.
                if ((outcome != null && outcome.ToString() == ((int)ProductAccess.AUTH).ToString()) || bProductActivated)
                {
                    sessionId = SessionId = Guid.NewGuid().ToString();

                    if (bProductActivated)
                        outcome = ((int)ProductAccess.AUTH).ToString();

                    AutoLoggedOn = true;

                    return 1;
                }

                outcome = ((int)ProductAccess.SUCESS).ToString();
                return 1;

                #endregion
            }
            catch (Exception e)
            {
                loginID = "";
                cdb = "0";
                error = FormatError(e, "InitializeWithID");
                outcome = BelnoRaConstants.ReferToError.ToString();
                return 0;
            }
        }

        public string ExecuteDataCall(string payload)
        {
            return altatecInterop.Execute(payload);
        }

        /// <summary>
        /// Logs the user on and creates a new session. When a username and password are given
        /// they are authenticated as a partner product user.
        /// </summary>
        /// <param name="loginID">Login id</param>
        /// <param name="userName">Partner product username</param>
        /// <param name="password">Partner product password</param>
        /// <param name="sessionId">The new session id</param>
        /// <param name="error">Error message</param>
        /// <param name="outcome">Outcome of the logon</param>
        /// <returns>1, or 0 when the username or password is refused</returns>
        public object Logon(String loginID, String userName, String password, out object sessionId, out object error, out object outcome)
        {
            try
            {

                outcome = ((int)ProductAccess.SUCESS).ToString();
                error = string.Empty;

                UserName = string.Empty;
                Password = string.Empty;
                object response;

                // With either value empty, no authentication request is made. A new session id is
                // still issued below, and UserName and Password stay empty. Access then depends on
                // keys or auto logon already in place.
                if (userName != string.Empty && password != string.Empty)
                {
                    PatientApiFormatter paramaters = new PatientApiFormatter();

                    paramaters.Add(BelnoRaConstants.UserName, userName);
                    paramaters.Add(BelnoRaConstants.UserPassword, PasswordEncryption.EncryptString(password));

                    paramaters.Add(BelnoRaConstants.CDB, CDB.ToString());
                    paramaters.Add(BelnoRaConstants.ExternalPartyKey, MD5Helper.InsecureHash(ProductId.ToString().ToLower()));

                    // if clinical user is checked
                    paramaters.Add(BelnoRaConstants.ValidateAltatecUser, "false");

                    // Cleared so that only what ValidateXMLContent writes is compared below.
                    error = outcome = null;

                    response = ExecuteDataCall(FormatMessage(BelnoRaConstants.AuthenticateExternalUser, paramaters));

                    Validator.ValidateXMLContent(ref response, ref error, ref outcome);

                    if (outcome.ToString() == ((int)ProductAccess.SUCESS).ToString())
                    {
                        // The whole response is kept. HasSecurityKey later reads
                        // /ExternalUserInformation/SecurityKeysList/SecurityKey from it.
                        SecurityKeys = response.ToString();

                        XmlDocument outputXmlDocument = new XmlDocument();

                        // Load the XML document in the loadXml(string) method 
                        outputXmlDocument.LoadXml(response.ToString());

                        // Searches the whole document and the first match wins. Without a match,
                        // the previous UserInRoleGuid stays.
                        XmlNodeList list = outputXmlDocument.GetElementsByTagName("UserInRoleGuid");

                        if (list.Count > 0)
                        {
                            UserInRoleGuid = new Guid(list.Item(0).InnerText);
                        }

                    }
                    else
                    {
                        outcome = (int)ProductAccess.FAIL;
                        error = "Username or Password Invalid - Please use your Partner Product Password and not the clinical Password";
                        // Clearing the session id and keys makes later calls fail both the session
                        // check and the manual key check.
                        sessionId = SessionId = SecurityKeys = null;
                        return 0;
                    }
                }

                sessionId = SessionId = System.Guid.NewGuid().ToString();

                return 1;
            }
            catch (Exception e)
            {
                sessionId = string.Empty;
                error = FormatError(e, "Logon");
                outcome = BelnoRaConstants.Fail.ToString();
                return 0;
            }
        }

        /// <summary>
        /// Get the Organisation Details.
        /// </summary>
        /// <returns>Practice Code and Practice Name</returns>
        public object GetOrganisation(String sessionId, out object organisationXml, out object error, out object outcome)
        {
            // The session id is checked only inside StandardCall. A caller without the key gets
            // NOACCESS and a null return without its session being validated.
            if (HasSecurityKey(organisationAccess))
            {

                PatientApiFormatter paramaters = new PatientApiFormatter();

                return StandardCall(sessionId, BelnoRaConstants.GetOrganisation, paramaters, out organisationXml, out error, out outcome);
            }
            organisationXml = null;
            error = "User does not have access rights to use this function";
            outcome = (int)ProductAccess.NOACCESS;
            return null;
        }

        /// <summary>
        /// This method populates patient data e.g. DOB, Forename related to a patient
        /// </summary>
        /// <param name="patientID">The patient id of the current patient</param>
        /// <param name="outputXml">FragmentMappings XML</param>
        /// <returns></returns>
        public object GetPatientDemographics(String sessionId, int patientID, out object outputXml, out object error, out object outcome)
        {
            if (HasSecurityKey(patientFindAccess))
            {

                PatientApiFormatter paramaters = new PatientApiFormatter();

                paramaters.Add(BelnoRaConstants.PatientId, patientID);
                paramaters.Add(BelnoRaConstants.UserGuid, UserInRoleGuid.ToString());

                return StandardCall(sessionId, BelnoRaConstants.GetPatientDemographics, paramaters, out outputXml, out error, out outcome);
            }
            outputXml = null;
            error = "User does not have access rights to use this function";
            outcome = (int)ProductAccess.NOACCESS;
            return null;
        }

        /// <summary>
        /// Gets an XML document containing the clinical summary data for the passed patientID
        /// </summary>
        /// <param name="patientID">Patient number of the current patient</param>
        /// <param name="medicalRecordXml">ClinicalSummarySet XML</param>
        /// <returns></returns>
        public object GetMedicalRecord(String sessionId, int patientID, out object medicalRecordXml, out object error, out object outcome)
        {
            if (HasSecurityKey(medicationRecordAccess))
            {

                PatientApiFormatter paramaters = new PatientApiFormatter();

                paramaters.Add(BelnoRaConstants.PatientId, patientID.ToString());
                paramaters.Add(BelnoRaConstants.UserGuid, UserInRoleGuid.ToString());

                return StandardCall(sessionId, BelnoRaConstants.GetMedicalRecord, paramaters, out medicalRecordXml, out error, out outcome);
            }
            medicalRecordXml = null;
            error = "User does not have access rights to use this function";
            outcome = (int)ProductAccess.NOACCESS;
            return null;
        }

        /// <summary>
        /// Gets an XML document containing the past event data for the passed patientID
        /// </summary>
        /// <param name="patientID">Patient number of the current patient</param>
        /// <param name="medicalRecordXml">Events XML</param>
        /// <returns></returns>
        public object GetEvents(String sessionId, int patientID, int NoOfDays, out object medicalRecordXml, out object error, out object outcome)
        {
            if (HasSecurityKey(medicationRecordAccess))
            {

                PatientApiFormatter paramaters = new PatientApiFormatter();

                paramaters.Add(BelnoRaConstants.PatientId, patientID);
                paramaters.Add(BelnoRaConstants.NoOfDays, NoOfDays);
                paramaters.Add(BelnoRaConstants.UserGuid, UserInRoleGuid.ToString());

                return StandardCall(sessionId, BelnoRaConstants.GetEvents, paramaters, out medicalRecordXml, out error, out outcome);
            }
            medicalRecordXml = null;
            error = "User does not have access rights to use this function";
            outcome = (int)ProductAccess.NOACCESS;
            return null;
        }

        /// <summary>
        /// This method returns XML containing the list of attachment 
        /// links for the current patient
        /// </summary>
        /// <param name="PatientID">the unique PatientID (Patient.PatientID) of the current patient</param>
        /// <returns> Xml containing clinical documents and form details</returns>
        public object GetAttachments(String sessionId, int PatientID, ref object matches, ref object error, ref object outcome)
        {
            if (HasSecurityKey(attachmentAccess))
            {

                PatientApiFormatter paramaters = new PatientApiFormatter();
                paramaters.Add(BelnoRaConstants.UserGuid, UserInRoleGuid.ToString());
                paramaters.Add(BelnoRaConstants.PatientId, PatientID);

                return StandardCall(sessionId, BelnoRaConstants.GetAttachments, paramaters, out matches, out error, out outcome);
            }
            matches = null;
            error = "User does not have access rights to use this function";
            outcome = (int)ProductAccess.NOACCESS;
            return null;
        }

        /// <summary>
        /// Gets an XML document containing the coded record data for the passed patientID
        /// </summary>
        /// <param name="patientID">Patient number of the current patient</param>
        /// <param name="medicalRecordXml">Coded record XML</param>
        /// <returns></returns>
        public object GetCodedRecord(String sessionId, int patientID, out object medicalRecordXml, out object error, out object outcome)
        {
            if (HasSecurityKey(medicationRecordAccess))
            {

                PatientApiFormatter paramaters = new PatientApiFormatter();

                paramaters.Add(BelnoRaConstants.UserGuid, UserInRoleGuid.ToString());
                paramaters.Add(BelnoRaConstants.PatientId, patientID.ToString());

                return StandardCall(sessionId, BelnoRaConstants.GetCodedRecord, paramaters, out medicalRecordXml, out error, out outcome);
            }
            medicalRecordXml = null;
            error = "User does not have access rights to use this function";
            outcome = (int)ProductAccess.NOACCESS;
            return null;
        }

        /// <summary>
        /// Gets an XML document containing the medication issues for the passed patientID
        /// </summary>
        /// <param name="patientID">Patient number of the current patient</param>
        /// <param name="medicalRecordXml">Medication issues XML</param>
        /// <returns></returns>
        public object GetMedicationIssues(String sessionId, int patientID, int noOfDays, out object medicalRecordXml, out object error, out object outcome)
        {
            if (HasSecurityKey(medicationRecordAccess))
            {
                PatientApiFormatter paramaters = new PatientApiFormatter();

                paramaters.Add(BelnoRaConstants.PatientId, patientID);
                paramaters.Add(BelnoRaConstants.NoOfDays, noOfDays);
                paramaters.Add(BelnoRaConstants.UserGuid, UserInRoleGuid.ToString());

                return StandardCall(sessionId, BelnoRaConstants.GetMedicationIssues, paramaters, out medicalRecordXml, out error, out outcome);
            }
            medicalRecordXml = null;
            error = "User does not have access rights to use this function";
            outcome = (int)ProductAccess.NOACCESS;
            return null;
        }

        /// <summary>
        /// Gets an XML document containing the patient details from a sequential start point.
        /// </summary>
        /// <param name="startId">Start PatientID</param>
        /// <param name="batchSize">Number of record to examine</param>
        /// <param name="outputXml">xml containing the patient details</param>
        /// <returns></returns>
        public object GetPatientSequence(String sessionId, int startId, int batchSize, out object outputXml, out object error, out object outcome)
        {
            if (HasSecurityKey(patientFindAccess))
            {

                PatientApiFormatter paramaters = new PatientApiFormatter();

                paramaters.Add(BelnoRaConstants.StartId, startId.ToString());
                paramaters.Add(BelnoRaConstants.BatchSize, batchSize.ToString());
                paramaters.Add(BelnoRaConstants.UserGuid, UserInRoleGuid.ToString());

                return StandardCall(sessionId, BelnoRaConstants.GetPatientSequence, paramaters, out outputXml, out error, out outcome);
            }
            outputXml = null;
            error = "User does not have access rights to use this function";
            outcome = ((int)ProductAccess.NOACCESS);
            return null;
        }

        /// <summary>
        /// This method returns all patients that have been updated since the date passed.
        /// </summary>
        /// <param name="fromDate">The date that we are interested in</param>
        /// <param name="outputXml">Xml providing a list of all patients updated since the date passed</param>
        /// <returns></returns>
        public object GetChangedPatients(String sessionId, String fromDate, out object outputXml, out object error, out object outcome)
        {
            if (HasSecurityKey(patientFindAccess))
            {

                PatientApiFormatter paramaters = new PatientApiFormatter();

                paramaters.Add(BelnoRaConstants.FromDate, fromDate);
                paramaters.Add(BelnoRaConstants.UserGuid, UserInRoleGuid.ToString());

                return StandardCall(sessionId, BelnoRaConstants.GetChangedPatients, paramaters, out outputXml, out error, out outcome);
            }
            outputXml = null;
            error = "User does not have access rights to use this function";
            outcome = (int)ProductAccess.NOACCESS;
            return null;
        }

        public object GetChangedPatientsMR(String sessionId, String fromDate, out object outputXml, out object error, out object outcome)
        {
            if (HasSecurityKey(patientFindAccess))
            {

                PatientApiFormatter paramaters = new PatientApiFormatter();

                paramaters.Add(BelnoRaConstants.FromDate, fromDate);
                paramaters.Add(BelnoRaConstants.UserGuid, UserInRoleGuid.ToString());

                return StandardCall(sessionId, BelnoRaConstants.GetChangedPatientsMR, paramaters, out outputXml, out error, out outcome);
            }
            outputXml = null;
            error = "User does not have access rights to use this function";
            outcome = (int)ProductAccess.NOACCESS;
            return null;
        }

        /// <summary>
        /// This method returns the list of patients booked within a qualifying timeframe around time now.
        /// </summary>
        /// <param name="minutesWithIn">Number of minutes from now the appointment is scheduled</param>
        /// <param name="minutesBefore">Number of minutes before appointment time</param>
        /// <returns>List of patients who are booked for the designated time</returns>
        public object GetBookedPatients(String sessionId, int minutesWithIn, int minutesBefore, out object outputXml, out object error, out object outcome)
        {
            if (HasSecurityKey(appointmentBookAccess))
            {

                PatientApiFormatter paramaters = new PatientApiFormatter();

                paramaters.Add(BelnoRaConstants.MinutesBefore, minutesBefore);
                paramaters.Add(BelnoRaConstants.MinutesWithin, minutesWithIn);
                paramaters.Add(BelnoRaConstants.UserGuid, UserInRoleGuid.ToString());

                return StandardCall(sessionId, BelnoRaConstants.GetBookedPatients, paramaters, out outputXml, out error, out outcome);
            }
            outputXml = null;
            error = "User does not have access rights to use this function";
            outcome = (int)ProductAccess.NOACCESS;
            return null;
        }

        /// <summary>
        /// This method returns the list of arrived patients within a qualifying timeframe around time now.
        /// </summary>
        /// <param name="minutesWithin">Number of minutes from now the appointment is scheduled</param>
        /// <param name="minutesBefore">Number of minutes before appointment time</param>
        /// <returns>List of patients who have arrived for the designated time</returns>
        public object GetArrived(String sessionId, int minutesWithin, int minutesBefore, int appsite, out object outputXml, out object error, out object outcome)
        {
            if (HasSecurityKey(appointmentBookAccess))
            {

                PatientApiFormatter paramaters = new PatientApiFormatter();

                paramaters.Add(BelnoRaConstants.MinutesBefore, minutesBefore);
                paramaters.Add(BelnoRaConstants.MinutesWithin, minutesWithin);
                paramaters.Add(BelnoRaConstants.UserGuid, UserInRoleGuid.ToString());

                return StandardCall(sessionId, BelnoRaConstants.GetArrivedPatients, paramaters, out outputXml, out error, out outcome);
            }
            outputXml = null;
            error = "User does not have access rights to use this function";
            outcome = ((int)ProductAccess.NOACCESS);
            return null;
        }

        /// <summary>
        /// This method returns the list of patients sent in within a qualifying timeframe around time now.
        /// </summary>
        /// <param name="within">Number of minutes from now the appointment is scheduled</param>
        /// <param name="before">Number of minutes before appointment time</param>
        /// <returns>List of patients who have been sent in for the designated time</returns>
        public object GetSentIn(String sessionId, int within, int before, int appsite, out object sentin, out object error, out object outcome)
        {
            if (HasSecurityKey(appointmentBookAccess))
            {

                PatientApiFormatter paramaters = new PatientApiFormatter();

                paramaters.Add(BelnoRaConstants.MinutesBefore, before.ToString());
                paramaters.Add(BelnoRaConstants.MinutesWithin, within.ToString());
                paramaters.Add(BelnoRaConstants.UserGuid, UserInRoleGuid.ToString());

                return StandardCall(sessionId, BelnoRaConstants.GetSentInPatients, paramaters, out sentin, out error, out outcome);
            }
            sentin = null;
            error = "User does not have access rights to use this function";
            outcome = (int)ProductAccess.NOACCESS;
            return null;
        }

        /// <summary>
        /// This method returns the user details for the current logged on user in ALTATEC Web.
        /// </summary>
        /// <param name="outputXml"></param>
        /// <returns>Information on the current user e.g. Name and Title</returns>
        public object GetCurrentUser(String sessionId, out object outputXml, out object error, out object outcome)
        {
            // While the clinical process runs, the frame's current user replaces UserInRoleGuid,
            // which later calls also send. When the process is not running, Guid.Empty is sent.
            if (IsProcessOpen("AltatecWeb"))
            {
                PatientAPIMessage message = FrameMessaging.Send(ApiMessageType.User, altatecWebFramePort);

                if (message.RequestType == ApiMessageType.Response)
                {
                    PatientApiFormatter paramaters = new PatientApiFormatter();

                    UserInRoleGuid = new System.Guid(message.Parameters["UserInRoleGuid"]);
                    paramaters.Add(BelnoRaConstants.UserGuid, UserInRoleGuid.ToString());
                    return StandardCall(sessionId, BelnoRaConstants.GetCurrentUser, paramaters, out outputXml, out error, out outcome);
                }
                else
                {
                    // Without a Response from the frame, empty content with outcome "0" is run
                    // through the validator instead of calling the API.
                    outputXml = string.Empty;
                    error = string.Empty;
                    outcome = "0";
                    return Validator.ValidateXMLContent(ref outputXml, ref error, ref outcome);
                }
            }
            else
            {
                PatientApiFormatter paramaters = new PatientApiFormatter();
                paramaters.Add(BelnoRaConstants.UserGuid, Guid.Empty.ToString());
                return StandardCall(sessionId, BelnoRaConstants.GetCurrentUser, paramaters, out outputXml, out error, out outcome);
            }
        }

        /// <summary>
        /// GetMatchedPatient: This method returns a list of patient details matching the passed terms.
        /// </summary>
        /// <param name="matchedTerms">(string) XML containing data for the patient lookups</param>
        /// <param name="matchedLists">The result of the data lookups</param>
        /// <param name="error">Internal ALTATEC Web errors (OUT)</param>
        /// <param name="outcome">An outcome indicating whether the method succeeded or not. (OUT)</param>
        /// <returns>The patient details (if any are found)</returns>
        public object GetMatchedPatient(String sessionId, String matchedTerms, out object matchedLists, out object error, out object outcome)
        {
            if (HasSecurityKey(patientFindAccess))
            {

                PatientApiFormatter paramaters = new PatientApiFormatter();

                paramaters.Add(BelnoRaConstants.MatchedTerms, matchedTerms);
                paramaters.Add(BelnoRaConstants.UserGuid, UserInRoleGuid.ToString());

                return StandardCall(sessionId, BelnoRaConstants.GetMatchedPatients, paramaters, out matchedLists, out error, out outcome);
            }
            matchedLists = null;
            error = "User does not have access rights to use this function";
            // Denial here reports ReferToError, with the reason in error, rather than the NOACCESS
            // used by most methods.
            outcome = BelnoRaConstants.ReferToError;
            return null;
        }

        /// <summary>
        /// This method returns the current PatientID viewed within ALTATEC Web
        /// </summary>
        /// <param name="patientId"> Patient ID of the patient currently viewed in ALTATEC Web </param>
        /// <param name="error">Error messages (OUT) </param>
        /// <param name="outcome"> Outcome 1 for success 3 for failure  </param>
        public object GetCurrentPatientID(String sessionId, out int patientId, out object error, out object outcome)
        {
            // Set before the try so outcome has a value on every path. The catch overwrites it
            // with Fail.
            outcome = ((int)ProductAccess.FAIL);

            try
            {

                CheckSessionId(sessionId);

                error = string.Empty;
                patientId = 0;

                int count;

                // count is the number of matching processes. With more than one, the patient
                // returned by the frame is shown for confirmation. Yes returns 1 with SUCESS. No
                // returns 3 with FAIL, while patientId keeps the returned id.
                if (IsProcessOpen("AltatecWeb", out count))
                {
                    PatientAPIMessage message = FrameMessaging.Send(ApiMessageType.Patient, altatecWebFramePort);

                    if (message.RequestType == ApiMessageType.Response)
                    {
                        patientId = int.Parse(message.Parameters["PatientId"]);

                        if (count > 1)
                        {
                            if (MessageBox.Show(null, "There are more then 1 instance of ALTATEC Web running on your workstation. " +
                                "Please confirm that Patient " + message.Parameters["PatientName"] +
                                        " DOB " + message.Parameters["DOB"] + " is the correct one?", "Multiple Instances of ALTATECWeb running", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                outcome = ((int)ProductAccess.SUCESS);
                                return 1;
                            }
                            outcome = ((int)ProductAccess.FAIL);
                            return 3;
                        }
                        outcome = ((int)ProductAccess.SUCESS);
                        return 1;
                    }
                    // A reply other than Response is raised as an exception, so the catch below
                    // reports its ErrorDescription and sets patientId to -1.
                    throw new Exception(message.Parameters["ErrorDescription"]);
                }
                error = "ALTATECWeb is not running";
                outcome = ((int)ProductAccess.FAIL);
                // patientId is -1 on every failure path. Only a Response from the frame sets a
                // real id.
                patientId = -1;
                return 0;
            }
            catch (Exception e)
            {
                error = FormatError(e, "GetCurrentPatientID");
                outcome = BelnoRaConstants.Fail.ToString();
                patientId = -1;
                return 0;
            }

        }

        /// <summary>
        /// Set the appointment (Slot) to a status
        /// </summary>
        /// <param name="slotId">The Slot id to set</param>
        /// <param name="statusId">0 (Arrived), 1 (InProgress), 2 (Completed), 3 (Resent Messages to reception)</param>
        /// <param name="error">Errors from ALTATEC Web</param>
        /// <param name="outcome">Show Failure or Sucess</param>
        /// <returns></returns>
        public object SetAppointmentStatus(String sessionId, int slotId, int statusId, out object error, out object outcome)
        {
            if (HasSecurityKey(appointmentBookAccess))
            {

                PatientApiFormatter paramaters = new PatientApiFormatter();

                object response = string.Empty;

                // The caller's status is zero-based (0 Arrived to 3 Resent) and is shifted up by
                // one before sending, so 2 (Completed) goes out as 3. Only the local copy is
                // changed.
                statusId++;

                paramaters.Add(BelnoRaConstants.AppointmentSlotId, slotId);
                paramaters.Add(BelnoRaConstants.StatusId, statusId);
                paramaters.Add(BelnoRaConstants.UserGuid, UserInRoleGuid.ToString());

                return StandardCall(sessionId, BelnoRaConstants.SetAppointmentStatus, paramaters, out response, out error, out outcome);
            }
            error = "User does not have access rights to use this function";
            outcome = BelnoRaConstants.ReferToError;
            return null;
        }

        /// <summary>
        /// FileRecord: Files a new resource in ALTATEC Web database.
        /// </summary>
        /// <param name="patientID">Incoming patient ID that should match any found in the incoming ClinicalSummarySet XML </param>
        /// <param name="fileXml">ClinicalSummarySet that contains a ALTATEC Web Fragment mapping</param>
        /// <returns></returns>
        public object FileRecord(String sessionId, String accessPassword, String patientID, String fileXml, String attachmentPath, out object error, out object outcome)
        {
            try
            {
                if (!string.Equals(accessPassword, "PASS"))
                    throw new Exception("Invalid filing password");

                XmlDocument checkXML = new XmlDocument();

                checkXML.LoadXml(fileXml);

                // Only the root element's attributes are checked. A root without a PatientID
                // attribute passes. The comparison is exact text, so "0123" does not match "123".
                for (int count = 0; count < checkXML.DocumentElement.Attributes.Count; count++)
                {
                    if (checkXML.DocumentElement.Attributes[count].Name == "PatientID" && checkXML.DocumentElement.Attributes[count].Value != patientID)
                        throw new SystemException("PatientID in XML does not match PatientID passed through");
                }

                PatientApiFormatter paramaters = new PatientApiFormatter();

                paramaters.Add(BelnoRaConstants.PatientId, patientID);
                // The namespace is ensured before the attachments from attachmentPath are added to
                // the record XML.
                paramaters.Add(BelnoRaConstants.MrXml, new Attachment().AddPhysicalAttachments(attachmentPath, FormatFileRecordXml(fileXml)));
                paramaters.Add(BelnoRaConstants.UserGuid, UserInRoleGuid.ToString());

                object response = string.Empty;

                return StandardCall(sessionId, BelnoRaConstants.FileRecord, paramaters, out response, out error, out outcome);
            }
            catch (Exception e)
            {
                error = FormatError(e, "FileRecord");
                outcome = BelnoRaConstants.ReferToError.ToString();
                return 0;
            }
        }

        /// <summary>
        /// This method return an XML file containing the requested attachment
        /// data for the current patient
        /// </summary>
        /// <param name="patientID">the unique PatientID (Patient.PatientID) of the current patient</param>
        /// <param name="documentId">the unique attachID taken from the attachment XML for the attachment to be returned.</param>
        /// <param name="xmlAttachment">xml file containing the attachment in a base 64 binary encoded element</param>
        /// <returns> Xml file containing attachment data</returns>
        public object GetBase64AttachmentData(String sessionId, int patientID, String documentId, out object xmlAttachment, out object error, out object outcome)
        {
            if (HasSecurityKey(attachmentAccess))
            {

                PatientApiFormatter paramaters = new PatientApiFormatter();

                paramaters.Add(BelnoRaConstants.DocumentId, documentId);
                paramaters.Add(BelnoRaConstants.PatientId, patientID);
                paramaters.Add(BelnoRaConstants.UserGuid, UserInRoleGuid.ToString());

                object result = StandardCall(sessionId, BelnoRaConstants.GetBase64AttachmentData, paramaters, out xmlAttachment, out error, out outcome);

                // For this method only, a ReferToError outcome is reported as "0".
                if (outcome.ToString() == BelnoRaConstants.ReferToError.ToString())
                    outcome = "0";

                return result;

            }
            xmlAttachment = null;
            error = "User does not have access rights to use this function";
            outcome = BelnoRaConstants.ReferToError;
            return null;
        }

        /// <summary>
        /// This method returns all stated attachments as url links in an Xml File
        /// for the current patient
        /// </summary>
        /// <param name="patientId">the unique PatientID (Patient.PatientID) of the current patient</param>
        /// <param name="xmlAttachment">xml file containing the attachments for a patient</param>
        /// <returns> Xml file containing all attachments</returns>
        public object GetAttachmentData(String sessionId, String patientId, out object xmlAttachment, out object error, out object outcome)
        {
            if (HasSecurityKey(attachmentAccess))
            {

                PatientApiFormatter paramaters = new PatientApiFormatter();

                paramaters.Add(BelnoRaConstants.PatientId, patientId);
                paramaters.Add(BelnoRaConstants.UserGuid, UserInRoleGuid.ToString());

                // Uses the same API function as GetAttachments. Here the patient id is passed as a
                // string.
                return StandardCall(sessionId, BelnoRaConstants.GetAttachments, paramaters, out xmlAttachment, out error, out outcome);
            }
            xmlAttachment = null;
            error = "User does not have access rights to use this function";
            outcome = BelnoRaConstants.ReferToError;
            return null;
        }
        #region Private Methods

        private object StandardCall
            (
                String sessionId,
                String apiFunction,
                PatientApiFormatter apiParams,
                out object outputXml,
                out object error,
                out object outcome
            )
        {
            // Preset so the out values are defined even when ValidateXMLContent is never reached.
            outputXml = string.Empty;
            error = string.Empty;
            outcome = "0";

            try
            {
                // check that method call are made using correct session id

                CheckSessionId(sessionId);


                // Added to the caller's formatter after the session check, so every API call
                // carries the product key without each public method adding it.
                apiParams.Add(BelnoRaConstants.ExternalPartyKey, MD5Helper.InsecureHash(ProductId.ToString().ToLower()));

                outputXml = ExecuteDataCall(FormatMessage(apiFunction, apiParams));

                // The return value and outcome come from ValidateXMLContent. outputXml holds the
                // raw reply it examined.
                return Validator.ValidateXMLContent(ref outputXml, ref error, ref outcome);
            }
            catch (Exception e)
            {
                // The message names the interop URL and the API function, for example "... Method
                // GetEvents. Error = ...".
                error = FormatError(e, apiFunction);
                outcome = BelnoRaConstants.Fail.ToString();
                return 0;
            }
        }

        private string FormatError(Exception e, string method)
        {
            string error = string.Format("ALTATEC API Failed When Calling Clinical System {0}, Method {1}. Error = {2}", altatecInteropUrl, method, e.Message);

            return error;
        }

        /// <summary>
        /// The marker path is CommonApplicationData\PatientApi\&lt;SecureHash(loginId,
        /// password)&gt;\&lt;InsecureHash(loginId) + InsecureHash(CDB) + InsecureHash(machine
        /// name)&gt;.dat, so activation is recorded per login, database and machine. Only the
        /// file's existence is tested and its content is never read. This path must stay identical
        /// to the one SavePFX builds.
        /// </summary>
        private bool LoadPfxFile(String loginId, String password, String CDB, bool bAltatecWebRunning)
        {
            //now look for PFX file

            string pfxFileName = string.Format("{0}\\PatientApi\\{1}\\{2}.dat", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                            MD5Helper.SecureHash(loginId, password),
                                            (MD5Helper.InsecureHash(loginId) + MD5Helper.InsecureHash(CDB) + MD5Helper.InsecureHash(Environment.MachineName)));


            // A missing marker starts activation, and its result decides whether initialization
            // continues.
            if (!File.Exists(pfxFileName))
            {
                #region Certificate process

                //PFX not found so activate product
                if (!ActivateProduct(string.Empty, loginId, password, bAltatecWebRunning))
                {
                    return false;
                }
                else
                    return true;

                #endregion
            }
            return true;

        }

        /// <summary>
        /// This method awakens a windows form allowing a user to enter there clinical username and password. This information
        /// is used to authenticate the user and activate the product on the PC.
        /// </summary>
        /// <param name="certDetails">certificate details</param>
        private bool ActivateProduct(string certDetails, String loginId, String password, bool bAltatecWebRunning)
        {
            bool sucess = false;

            try
            {
                bool formClosed = false;

                using (fnActivateProduct formA = new fnActivateProduct())
                {
                    // The form is shown again after each refused attempt, with the message label
                    // visible. The loop ends only on a successful authentication or when the
                    // dialog closes with any result other than OK.
                    while (!formClosed)
                    {

                        // CDB is refilled before every showing, so the form always displays the
                        // database being activated.
                        formA.tbCDB.Text = CDB.ToString();
                        formA.ShowDialog();

                        if (formA.DialogResult == DialogResult.OK)
                        {

                            PatientApiFormatter paramaters = new PatientApiFormatter();

                            // Activation checks the clinical credentials (ValidateAltatecUser
                            // true). Logon sends false and expects the partner product password
                            // instead.
                            paramaters.Add(BelnoRaConstants.UserName, formA.tbUserName.Text);
                            paramaters.Add(BelnoRaConstants.UserPassword, PasswordEncryption.EncryptString(formA.tbPassword.Text));

                            paramaters.Add(BelnoRaConstants.CDB, CDB.ToString());
                            // No ToLower here, but Guid.ToString() already yields lowercase hex,
                            // so this key equals the lowercased form used in StandardCall and
                            // Logon.
                            paramaters.Add(BelnoRaConstants.ExternalPartyKey, MD5Helper.InsecureHash(ProductId.ToString()));

                            // now validate with the clinical (altatec) authentication process by logging on
                            // if cliical user is checked
                            paramaters.Add(BelnoRaConstants.ValidateAltatecUser, "true");

                            object error = null;
                            object outcome = null;
                            object response;

                            response = ExecuteDataCall(FormatMessage(BelnoRaConstants.AuthenticateExternalUser, paramaters));

                            Validator.ValidateXMLContent(ref response, ref error, ref outcome);

                            if (outcome.ToString() == ((int)ProductAccess.SUCESS).ToString())
                            {
                                SecurityKeys = response.ToString();
                                UserName = formA.tbUserName.Text;

                                // is activation comfirmed
                                sucess = SetProductAccess(response.ToString(), loginId, password);

                                formClosed = true;
                            }
                            else
                            {
                                formA.lblInformation.Text = "An invalid username/password has been entered.  Please enter a valid username/password";
                                formA.lblInformation.Visible = true;
                            }
                        }
                        else
                        {
                            formClosed = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure, including those from SetProductAccess and its dialogs, leaves as
                // ApplicationException. InitializeWithID catches it and reports ReferToError.
                throw new ApplicationException("Unable to Activate Product :" + e.Message);
            }

            // False when the user cancels or when SetProductAccess does not complete.
            return sucess;
        }

        private bool SavePFX(int CDB, String loginId, String password)
        {
            bool exists = false;

            try
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PatientApi");

                if (Directory.Exists(folder) == false)
                    Directory.CreateDirectory(folder);

                folder = string.Format("{0}\\{1}", folder, MD5Helper.SecureHash(loginId, password));

                if (Directory.Exists(folder) == false)
                    Directory.CreateDirectory(folder);

                string pfx = string.Format("{0}\\{1}.dat", folder, (MD5Helper.InsecureHash(loginId) + MD5Helper.InsecureHash(CDB.ToString()) + MD5Helper.InsecureHash(Environment.MachineName)));

                // Creates an empty file, truncating any existing one. The file only marks that
                // activation succeeded.
                using (FileStream fs = System.IO.File.Create(pfx))
                {

                }
            }
            catch (Exception e)
            {
                throw new ApplicationException(string.Format("Unable to save certificate - {0}", e.Message));
            }
            return exists;
        }

        private string FormatFileRecordXml(string fileXml)
        {
            XmlDocument outputXML = new XmlDocument();

            outputXML.LoadXml(fileXml);

            // make sure the root element carries the medical record namespace
            XmlNode element = outputXML.DocumentElement;

            bool addMedicalNameSpace = false;

            foreach (XmlAttribute attrib in element.Attributes)
            {
                // Any root attribute whose value contains the namespace URI counts, so a prefixed
                // declaration such as xmlns:mr is enough to skip adding the default one.
                if (attrib.InnerText.Contains("http://www.e-mis.com/emisopen/MedicalRecord"))
                    addMedicalNameSpace = true;
            }

            if (!addMedicalNameSpace)
            {
                XmlAttribute attribute = outputXML.CreateAttribute("xmlns");

                attribute.InnerText = "http://www.e-mis.com/emisopen/MedicalRecord";

                // Prepend places the declaration first among the root's attributes.
                element.Attributes.Prepend(attribute);
            }

            return outputXML.OuterXml;
        }

        private bool IsProcessOpen(string name)
        {
            int count;
            return IsProcessOpen(name, out count);
        }

        private bool IsProcessOpen(string name, out int count)
        {
            count = 0;

            bool exists = false;

            foreach (Process clsProcess in Process.GetProcesses())
            {
                // Substring match on the process name, which carries no ".exe". Any process whose
                // name contains the text counts, and each one adds to count.
                if (clsProcess.ProcessName.Contains(name))
                {
                    count++;
                    exists = true;
                }
            }
            return exists;
        }

        /// <summary>
        /// There are two modes. After auto logon, the frame is asked about each key on every call.
        /// Otherwise the key must appear in the SecurityKeys XML saved by Logon or ActivateProduct.
        /// </summary>
        private bool HasSecurityKey(string key)
        {
            bool hasKey = false;

            if (AutoLoggedOn)
            {
                #region Auto Authentication for user through ALTATEC Web

                if (!IsProcessOpen("AltatecWeb"))
                {
                    // Clearing SessionId when the clinical process has gone makes every later
                    // CheckSessionId call fail until a new session is issued.
                    SessionId = null;
                    return false;
                }

                return GetSecurityKeyFromFrame(key);

                #endregion
            }
            else
            {
                #region Manual Validation of Security Keys

                // With no saved keys (never logged on with credentials, or Logon refused), access
                // is denied.
                if (SecurityKeys == null)
                    return false;

                XmlDocument auth = new XmlDocument();

                auth.LoadXml(SecurityKeys);

                XPathNavigator nav = auth.CreateNavigator();

                String securityKeyPath = "/ExternalUserInformation/SecurityKeysList/SecurityKey";

                foreach (XPathNavigator securityKey in nav.Select(securityKeyPath))
                {
                    // Exact, case-sensitive match on the element's inner XML, so whitespace around
                    // the key text makes it miss.
                    if (securityKey.InnerXml == key)
                    {
                        hasKey = true;
                        break;
                    }
                }
                return hasKey;
                #endregion
            }
        }

        private bool GetSecurityKeyFromFrame(string key)
        {
            bool isValid = false;

            // Any reply type other than Response raises its ErrorDescription. Neither this method
            // nor HasSecurityKey catches it.
            PatientAPIMessage message = FrameMessaging.Send(ApiMessageType.Rbac, altatecWebFramePort, key);

            if (message.RequestType == ApiMessageType.Response)
            {
                // bool.Parse accepts "True" or "False" in any letter case and throws on any other
                // text.
                isValid = bool.Parse(message.Parameters["IsSecurityKeyValid"]);
            }
            else
            {
                throw new Exception(message.Parameters["ErrorDescription"]);
            }
            return isValid;
        }

        private string GetUserInRoleGuid(string xml)
        {
            XmlDocument outputXmlDocument = new XmlDocument();
            outputXmlDocument.LoadXml(xml);

            string userInRolePath = "/ExternalUserInformation/UserList/UserInRoleGuid";

            XmlNode element = outputXmlDocument.SelectSingleNode(userInRolePath);

            if (element != null)
            {
                return element.InnerText;
            }
            return string.Empty;
        }

        private bool SetProductAccess(string authenticateXml, String loginId, String password)
        {
            XmlDocument outputXmlDocument = new XmlDocument();
            bool sucess = false;

            outputXmlDocument.LoadXml(authenticateXml);

            XmlNodeList list = outputXmlDocument.GetElementsByTagName("UserLoginName");

            XmlNodeList Roleslist = outputXmlDocument.GetElementsByTagName("UserInRoleId");

            if (Roleslist.Count > 0)
            {
                // int.Parse throws on non-numeric text, and ActivateProduct wraps that as an
                // activation failure.
                UserInRoleId = int.Parse(Roleslist.Item(0).InnerText);
            }

            // An empty UserLoginName means the user must set a password now. The typed password
            // replaces the password argument for the AddAPIUser request. Without that element, the
            // argument is used as passed.
            if (list.Count > 0 && list.Item(0).InnerText.Length == 0)
            {
                if (GetUserLoginDetails(out password) == false)
                    return false;
            }

            using (fnAutoLogon autologon = new fnAutoLogon())
            {
                // Cancelling the auto logon prompt abandons activation before anything is sent.
                if (autologon.ShowDialog() == DialogResult.Cancel)
                    return false;

                PatientApiFormatter paramaters = new PatientApiFormatter();

                paramaters.Add(BelnoRaConstants.UserName, UserName);
                paramaters.Add(BelnoRaConstants.UserPassword, PasswordEncryption.EncryptString(password));

                paramaters.Add(BelnoRaConstants.CDB, CDB.ToString());

                paramaters.Add(BelnoRaConstants.UserInRoleId, UserInRoleId.ToString());

                // The checkbox decides whether this user is registered as allowed to auto logon.
                if (autologon.cbYes.Checked)
                    paramaters.Add(BelnoRaConstants.CanAutoLogon, "true");
                else
                    paramaters.Add(BelnoRaConstants.CanAutoLogon, "false");

                paramaters.Add(BelnoRaConstants.ExternalPartyKey, MD5Helper.InsecureHash(ProductId.ToString()));

                object error = null;
                object outcome = null;
                object response = null;
                response = ExecuteDataCall(FormatMessage(BelnoRaConstants.AddAPIUser, paramaters));

                Validator.ValidateXMLContent(ref response, ref error, ref outcome);

                if (outcome.ToString() == ((int)ProductAccess.SUCESS).ToString())
                {
                    // SavePFX receives loginId for both login and password. That matches the path
                    // LoadPfxFile checks because InitializeWithID passes the product id as both
                    // values. The return value is not used, and bProductActivated alone tells
                    // InitializeWithID that activation succeeded.
                    SavePFX(CDB, loginId, loginId);

                    sucess = true;
                    // InitializeWithID reads this flag to treat its call as authenticated.
                    bProductActivated = true;

                    MessageBox.Show(null, "Product has been activated", "Sucessfull Activation", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                    MessageBox.Show(error.ToString());
            }
            return sucess;
        }

        public void Logout()
        {

        }
        #endregion

        #region Properties
        public string ServerAddress
        {
            get
            {
                return string.Empty;
            }
        }

        public string CurrentSessionID
        {
            get
            {
                return string.Empty;
            }
        }

        public string CurrentDataBaseName
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Prompts the user for a username and password until both are entered or the form is cancelled
        /// </summary>
        public bool GetUserLoginDetails(out string Password)
        {
            bool loginValid = false;

            bool passwordSet = false;

            Password = "";

            using (fnSetPassword form1 = new fnSetPassword())
            {
                // Repeats until both fields are filled or the form is cancelled. On cancel,
                // Password stays empty and false is returned.
                while (loginValid == false)
                {
                    form1.tbUserName.Text = UserName;
                    form1.tbCDB.Text = CDB.ToString();

                    form1.ShowDialog();

                    if (form1.DialogResult == DialogResult.Cancel)
                        break;

                    if (form1.tbUserName.Text.Length == 0 || form1.tbPassword.Text.Length == 0)
                        MessageBox.Show("Username/password needs to be set");
                    else
                    {
                        Password = form1.tbPassword.Text;
                        loginValid = true;
                        passwordSet = true;
                    }
                }
            }
            return passwordSet;
        }
        #endregion
    }
}
