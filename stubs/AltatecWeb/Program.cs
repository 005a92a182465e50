// Stand-in for the ALTATEC Web desktop frame: a process named AltatecWeb that answers FrameMessaging's
// requests on localhost:8092 for the user logged on and the patient open, both given at its start.
// The user's security keys and the patient's name and DOB come from the Interop stand-in's data file.
// Usage: AltatecWeb <data file> <clinical login> [<patient number>]
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;
using AlnoLor;

var data = XElement.Load(args[0]);
var user = data.Descendants("User").First(u => (string)u.Attribute("Login") == args[1]);
var patient = args.Length > 2 ? data.Descendants("Patient").First(p => (string)p.Attribute("Number") == args[2]) : null;

var listener = new TcpListener(IPAddress.Loopback, 8092);
listener.Start();
Console.WriteLine("ALTATEC Web frame stand-in listening on localhost:8092");
while (true)
{
    using var client = listener.AcceptTcpClient();
    using var stream = client.GetStream();
    var request = PatientAPIMessage.Parse(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
    var reply = new PatientAPIMessage { RequestType = ApiMessageType.Response };
    switch (request.RequestType)
    {
        case ApiMessageType.User:
            reply.Parameters["UserInRoleGuid"] = (string)user.Attribute("UserInRoleGuid");
            break;
        case ApiMessageType.Rbac:
            reply.Parameters["IsSecurityKeyValid"] = user.Elements("Key").Any(k => k.Value == request.Parameters["SecurityKey"]).ToString();
            break;
        case ApiMessageType.Patient when patient != null:
            var demographics = patient.Element("Demographics");
            reply.Parameters["PatientId"] = (string)patient.Attribute("Number");
            reply.Parameters["PatientName"] = demographics.Element("Forename").Value + " " + demographics.Element("Surname").Value;
            reply.Parameters["DOB"] = demographics.Element("DOB").Value;
            break;
        default:
            reply.RequestType = ApiMessageType.Error;
            reply.Parameters["ErrorDescription"] = request.RequestType == ApiMessageType.Patient
                ? "No patient is open in ALTATEC Web" : "Unsupported request " + request.RequestType;
            break;
    }
    var bytes = Encoding.UTF8.GetBytes(reply.ToXml());
    stream.Write(bytes, 0, bytes.Length);
}
