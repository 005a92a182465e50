/*
 * A typed request goes to the ALTATEC Web desktop frame as XML over one TCP connection to
 * localhost and comes back as a reply parsed into the same message type. Send writes the request,
 * closes its sending side so the frame sees the end of the request, then reads until the frame
 * closes the connection. Any failure is returned as an Error message with an ErrorDescription
 * parameter instead of an exception: no connection, a write error, or a reply that cannot be
 * parsed. Callers therefore check RequestType rather than catching.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Xml;

namespace AlnoLor
{
    /// <summary>
    /// The member name, not its number, travels in the RequestType attribute through ToString and
    /// Enum.Parse, so renaming a member changes what is sent and accepted.
    /// </summary>
    public enum ApiMessageType
    {
        User,
        Patient,
        Rbac,
        Response,
        Error
    }

    /// <summary>
    /// A request to, or a reply from, the ALTATEC Web desktop frame
    /// </summary>
    public class PatientAPIMessage
    {
        private ApiMessageType _requestType;
        /// <summary>
        /// Keys are parameter names. Setting a name twice keeps the last value, which is also what
        /// Parse does with repeated Parameter elements.
        /// </summary>
        private Dictionary<String, String> _parameters = new Dictionary<String, String>();

        public ApiMessageType RequestType
        {
            get { return _requestType; }
            set { _requestType = value; }
        }

        public Dictionary<String, String> Parameters
        {
            get { return _parameters; }
        }

        /// <summary>
        /// &lt;PatientAPIMessage RequestType="..."&gt;&lt;Parameter Name="..."&gt;value&lt;/Parameter&gt;...&lt;/PatientAPIMessage&gt;
        /// </summary>
        public String ToXml()
        {
            XmlDocument xml = new XmlDocument();
            // The elements have no namespace, which matches Parse selecting unqualified Parameter
            // children.
            XmlElement root = xml.CreateElement("PatientAPIMessage");
            root.SetAttribute("RequestType", RequestType.ToString());
            foreach (KeyValuePair<String, String> parameter in Parameters)
            {
                XmlElement element = xml.CreateElement("Parameter");
                element.SetAttribute("Name", parameter.Key);
                // InnerText escapes characters such as < and &, so values come back unchanged
                // through Parse.
                element.InnerText = parameter.Value;
                root.AppendChild(element);
            }
            xml.AppendChild(root);
            return xml.OuterXml;
        }

        public static PatientAPIMessage Parse(String text)
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(text);
            PatientAPIMessage message = new PatientAPIMessage();
            // A missing attribute yields an empty string, and Enum.Parse throws for that or for
            // any name it does not know. The match is case-sensitive, so "user" fails where "User"
            // parses.
            message.RequestType = (ApiMessageType)Enum.Parse(typeof(ApiMessageType), xml.DocumentElement.GetAttribute("RequestType"));
            // Only direct children of the root are read; nested or namespaced Parameter elements
            // are ignored.
            foreach (XmlElement parameter in xml.DocumentElement.SelectNodes("Parameter"))
                message.Parameters[parameter.GetAttribute("Name")] = parameter.InnerText;
            return message;
        }
    }

    /// <summary>
    /// Sends one request to the ALTATEC Web desktop frame on localhost and returns its reply
    /// </summary>
    public static class FrameMessaging
    {
        public static PatientAPIMessage Send(ApiMessageType type, int port)
        {
            // Sends a request that has no parameters at all.
            return Send(new PatientAPIMessage { RequestType = type }, port);
        }

        public static PatientAPIMessage Send(ApiMessageType type, int port, String securityKey)
        {
            PatientAPIMessage message = new PatientAPIMessage { RequestType = type };
            // The frame receives the key as the single parameter named SecurityKey.
            message.Parameters["SecurityKey"] = securityKey;
            return Send(message, port);
        }

        private static PatientAPIMessage Send(PatientAPIMessage message, int port)
        {
            try
            {
                // The constructor connects at once. A refused or unreachable port throws a
                // SocketException, which the catch below turns into an Error message.
                using (TcpClient client = new TcpClient("localhost", port))
                using (NetworkStream stream = client.GetStream())
                {
                    byte[] request = Encoding.UTF8.GetBytes(message.ToXml());
                    stream.Write(request, 0, request.Length);
                    // This closes only the sending side, so a frame that reads to end of stream
                    // gets the whole request while the reply can still arrive on the same socket.
                    client.Client.Shutdown(SocketShutdown.Send);
                    // ReadToEnd returns only when the frame closes the connection. A reply that is
                    // not valid XML, or has an unknown RequestType, throws inside the try and also
                    // becomes an Error message.
                    using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                        return PatientAPIMessage.Parse(reader.ReadToEnd());
                }
            }
            catch (Exception e)
            {
                // For example, a refused connection on port 8092 gives "ALTATEC Web could not be
                // reached on port 8092: " followed by the socket error text.
                PatientAPIMessage error = new PatientAPIMessage { RequestType = ApiMessageType.Error };
                error.Parameters["ErrorDescription"] = String.Format("ALTATEC Web could not be reached on port {0}: {1}", port, e.Message);
                return error;
            }
        }
    }
}
