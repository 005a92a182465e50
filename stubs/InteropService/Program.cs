// Stand-in for the ALTATEC Web clinical system's SOAP service Interop.asmx. It answers the SOAP 1.1 Execute
// call of AlnoLor.InteropService.Interop, computing each EWDS reply from the request and the data file
// (--Data, stubs/data.xml). State changes (appointment status, filed records) stay in memory.
using System.Globalization;
using System.Xml.Linq;
using AlnoLor;
using C = AlnoLor.BelnoRaConstants;

var app = WebApplication.CreateBuilder(args).Build();
var data = XElement.Load(app.Configuration["Data"] ?? "data.xml");
var organisation = data.Element("Organisation");
var users = data.Element("Users").Elements("User").ToList();
var patients = data.Element("Patients").Elements("Patient").ToList();
var slots = data.Element("Slots").Elements("Slot").ToList();
var started = DateTime.Now;
foreach (var slot in slots)
    slot.SetAttributeValue("Time", started.AddMinutes((int)slot.Attribute("Minutes")).ToString("s"));
var statuses = new Dictionary<string, string> { ["1"] = "Arrived", ["2"] = "InProgress", ["3"] = "Completed", ["4"] = "Resent" };

string P(XElement request, string name) => request.Element(name)?.Value ?? "";
string A(XElement element, string name) => (string)element.Attribute(name) ?? "";
Reply Ok(object content) => new Reply(C.Success, "", content);
XElement User(XElement request) => users.FirstOrDefault(u => A(u, "UserInRoleGuid") == P(request, C.UserGuid))
    ?? throw new ArgumentException("Unknown user " + P(request, C.UserGuid));
XElement Patient(XElement request) => patients.FirstOrDefault(p => A(p, "Number") == P(request, C.PatientId))
    ?? throw new ArgumentException("Unknown patient " + P(request, C.PatientId));
XElement Copy(XElement patient, string part) => new XElement(patient.Element(part));
XElement List(string name, IEnumerable<XElement> items) => new XElement(name, items.Select(i => new XElement(i)));
IEnumerable<XElement> Demographics(IEnumerable<XElement> found) => found.Select(p => p.Element("Demographics"));
IEnumerable<XElement> ChangedSince(XElement request) =>
    patients.Where(p => DateTime.Parse(A(p, "Changed"), CultureInfo.InvariantCulture) >= DateTime.Parse(P(request, C.FromDate), CultureInfo.InvariantCulture));
Reply Recent(XElement request, string part) => Ok(List(part, Patient(request).Element(part).Elements()
    .Where(e => DateTime.Parse(A(e, "Date"), CultureInfo.InvariantCulture) >= DateTime.Today.AddDays(-int.Parse(P(request, C.NoOfDays))))));
Reply Slots(XElement request, string status)
{
    var from = DateTime.Now.AddMinutes(-int.Parse(P(request, C.MinutesBefore)));
    var to = DateTime.Now.AddMinutes(int.Parse(P(request, C.MinutesWithin)));
    return Ok(List("Appointments", slots.Where(s => A(s, "Status") == status
        && DateTime.Parse(A(s, "Time")) >= from && DateTime.Parse(A(s, "Time")) <= to)));
}

var handlers = new Dictionary<string, Func<XElement, Reply>>
{
    [C.AuthenticateExternalUser] = request =>
    {
        bool clinical = P(request, C.ValidateAltatecUser) == "true";
        string login = P(request, C.UserName), password = PasswordEncryption.DecryptString(P(request, C.UserPassword));
        var user = users.FirstOrDefault(u => clinical
            ? A(u, "Login") == login && A(u, "Password") == password
            : A(u, "PartnerLogin") != "" && A(u, "PartnerLogin") == login && A(u, "PartnerPassword") == password);
        if (user == null)
            return new Reply(C.Unsuccessful, "Invalid username or password for " + login);
        return Ok(new XElement("ExternalUserInformation",
            new XElement("UserLoginName", A(user, "PartnerLogin")),
            new XElement("UserInRoleGuid", A(user, "UserInRoleGuid")),
            new XElement("UserInRoleId", A(user, "UserInRoleId")),
            new XElement("SecurityKeysList", user.Elements("Key").Select(k => new XElement("SecurityKey", k.Value)))));
    },
    [C.AddAPIUser] = request => new Reply(C.Unsuccessful, "Product activation refused: this clinical system registers no partner product users"),
    [C.AutoLogon] = request => new Reply((int)ProductAccess.AUTH, "", new XElement("UserInRoleGuid", A(User(request), "UserInRoleGuid"))),
    [C.GetOrganisation] = request => Ok(new XElement("Organisation", new XElement("Code", A(organisation, "Code")),
        new XElement("Name", A(organisation, "Name")), new XElement("Cdb", A(organisation, "Cdb")))),
    [C.GetPatientDemographics] = request => Ok(Copy(Patient(request), "Demographics")),
    [C.GetMedicalRecord] = request => Ok(Copy(Patient(request), "MedicalRecord")),
    [C.GetCodedRecord] = request => Ok(Copy(Patient(request), "CodedRecord")),
    [C.GetEvents] = request => Recent(request, "Events"),
    [C.GetMedicationIssues] = request => Recent(request, "Medication"),
    [C.GetAttachments] = request => Ok(new XElement("Attachments", Patient(request).Element("Attachments").Elements()
        .Select(a => new XElement("Attachment", a.Attribute("DocumentId"), a.Attribute("FileName"))))),
    [C.GetBase64AttachmentData] = request =>
    {
        var attachment = Patient(request).Element("Attachments").Elements().FirstOrDefault(a => A(a, "DocumentId") == P(request, C.DocumentId));
        return attachment == null ? new Reply(C.ReferToError, "Unknown document " + P(request, C.DocumentId)) : Ok(new XElement(attachment));
    },
    [C.GetPatientSequence] = request => Ok(List("Patients", Demographics(patients
        .Where(p => int.Parse(A(p, "Number")) >= int.Parse(P(request, C.StartId)))
        .OrderBy(p => int.Parse(A(p, "Number"))).Take(int.Parse(P(request, C.BatchSize)))))),
    [C.GetChangedPatients] = request => Ok(List("Patients", Demographics(ChangedSince(request)))),
    [C.GetChangedPatientsMR] = request => Ok(new XElement("Patients", ChangedSince(request)
        .Select(p => new XElement("Patient", Copy(p, "Demographics"), Copy(p, "MedicalRecord"))))),
    [C.GetBookedPatients] = request => Slots(request, "Booked"),
    [C.GetArrivedPatients] = request => Slots(request, "Arrived"),
    [C.GetSentInPatients] = request => Slots(request, "SentIn"),
    [C.GetCurrentUser] = request =>
    {
        var user = User(request);
        return Ok(new XElement("User", new XElement("UserInRoleGuid", A(user, "UserInRoleGuid")), new XElement("UserInRoleId", A(user, "UserInRoleId")),
            new XElement("Name", A(user, "Name")), new XElement("Title", A(user, "Title"))));
    },
    [C.GetMatchedPatients] = request =>
    {
        var terms = request.Element(C.MatchedTerms).Descendants().Where(t => !t.HasElements).ToList();
        return Ok(List("Patients", Demographics(patients).Where(d =>
            terms.All(t => string.Equals(d.Element(t.Name)?.Value, t.Value, StringComparison.OrdinalIgnoreCase)))));
    },
    [C.SetAppointmentStatus] = request =>
    {
        var slot = slots.FirstOrDefault(s => A(s, "Id") == P(request, C.AppointmentSlotId));
        if (slot == null || !statuses.TryGetValue(P(request, C.StatusId), out var status))
            return new Reply(C.Unsuccessful, "Unknown slot " + P(request, C.AppointmentSlotId) + " or status " + P(request, C.StatusId));
        slot.SetAttributeValue("Status", status);
        return Ok(new XElement(slot));
    },
    [C.FileRecord] = request =>
    {
        Patient(request).Element("MedicalRecord").Add(request.Element(C.MrXml).Elements());
        return Ok(null);
    },
};

app.MapPost("/Altatec.InteropService/Interop.asmx", async (HttpRequest http) =>
{
    XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/", tns = "http://tempuri.org/";
    var envelope = await XDocument.LoadAsync(http.Body, LoadOptions.None, default);
    var ewds = XElement.Parse(envelope.Descendants(tns + "payload").First().Value);
    var header = ewds.Element("RequestHeader");
    var function = ewds.Descendants("MethodDefinition").First().Element("Name").Value;
    var request = ewds.Descendants("Content").First().Element("PatientAPI") ?? new XElement("PatientAPI");
    Reply reply;
    if (P(header, "CDB") != A(organisation, "Cdb") || P(header, C.ExternalPartyKey) != MD5Helper.InsecureHash(A(organisation, "ProductId")))
        reply = new Reply(C.Unsuccessful, "Unknown organisation or product (cdb " + P(header, "CDB") + ")");
    else if (!handlers.TryGetValue(function, out var handler))
        reply = new Reply(C.Unsuccessful, "Unknown function " + function);
    else
    {
        try { reply = handler(request); }
        catch (Exception e) { reply = new Reply(C.Unsuccessful, e.Message); }
    }
    var result = new XElement("EWDS", new XElement("ResponseBody", new XElement("ResponseMethod",
        new XElement("Outcome", reply.Outcome),
        new XElement("ResponseResult", new XElement("Success", reply.Outcome is C.Success or (int)ProductAccess.AUTH ? "true" : "false"),
            new XElement("ExtendedDetail", reply.Detail)),
        new XElement("Content", reply.Content))));
    var response = new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap), new XElement(soap + "Body",
        new XElement(tns + "ExecuteResponse", new XElement(tns + "ExecuteResult", result.ToString(SaveOptions.DisableFormatting)))));
    return Results.Text(response.ToString(SaveOptions.DisableFormatting), "text/xml; charset=utf-8");
});

app.Run();

record Reply(int Outcome, string Detail, object Content = null);
