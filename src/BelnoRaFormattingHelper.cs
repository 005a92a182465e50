/*
 * Builds the XML request strings sent to the interop service. The int overload of FormatMessage
 * turns a PatientApiFormatter into its PatientAPI content and passes it to the string overload.
 * That overload wraps the content in an EWDS envelope, with a RequestHeader carrying identity and
 * credentials and a RequestBody naming the method to call. AppointmentMessage builds a separate
 * AptsMsg string.
 */
using System;
using System.Text;
using System.Net;
using System.Security;

namespace AlnoLor
{
    internal static class BelnoRaFormattingHelper
    {  
        public static String FormatMessage(int cdb, string externalUserName, String interopFunction, PatientApiFormatter formatter, Guid ProductId, string username, string password)
        {
            // A null formatter yields an empty Content element rather than an error.
            String messageContent = (formatter == null)?String.Empty:formatter.FormattedItems;
            return FormatMessage(cdb.ToString(), externalUserName, interopFunction, messageContent, ProductId, username, password);
        }
        public static String FormatMessage(string CDB, String externalUserName, string interopFunction, String messageContent, Guid ProductId, string username, string password)
        {
            StringBuilder message = new StringBuilder();
            message.Append("<EWDS>");
            //*************** RequestHeader **************************
            message.Append("<RequestHeader>");

            message.AppendFormat("<CDB>{0}</CDB>", SecurityElement.Escape(CDB));
            message.AppendFormat("<ExternalUserName>{0}</ExternalUserName>", SecurityElement.Escape(externalUserName));
            // The product GUID's string form is lowercased and passed to MD5Helper.InsecureHash,
            // and the result is written without escaping.
            message.AppendFormat("<ExternalPartyKey>{0}</ExternalPartyKey>", MD5Helper.InsecureHash(ProductId.ToString().ToLower()));
            // Credentials are written only when both values differ from String.Empty; a null value
            // is not equal to String.Empty, so it passes this check.
            if (username != String.Empty && password != String.Empty)
            {
                message.Append("<Credentials>");
                message.AppendFormat("<UserName>{0}</UserName>", SecurityElement.Escape(username));
                message.AppendFormat("<Password>{0}</Password>", SecurityElement.Escape(password));
                message.Append("</Credentials>");
            }
            message.AppendFormat("<Service>{0}</Service>", "altatec:interop:partnerapi");
            message.Append("</RequestHeader>");
            //*************** RequestHeader End *************************

            //*************** RequestBody *******************************

            message.Append("<RequestBody>");
            message.Append("<RequestMethod>");
            message.Append("<MethodDefinition>");
            message.AppendFormat("<Name>{0}</Name>", SecurityElement.Escape(interopFunction));
            message.Append("<Version>1.0.0.0</Version>");
            message.Append("</MethodDefinition>");
            message.Append("<Content>");
            // Appended without escaping because it is expected to be ready-made XML such as
            // FormattedItems; escaping it would turn its tags into text.
            message.Append(messageContent);
            message.Append("</Content>");
            message.Append("</RequestMethod>");
            message.Append("</RequestBody>");
            //*************** RequestBody End ***************************

            message.Append("</EWDS>");
            return message.ToString();
        }

        internal static String AppointmentMessage(String sessionId, String action, String slotId, String newId)
        {
            // Uses whichever address the lookup on the local host name lists first, which may be
            // IPv4 or IPv6; if the lookup returns no addresses, indexing the empty array throws
            // IndexOutOfRangeException.
            string ClientIP = Dns.GetHostAddresses(Dns.GetHostName())[0].ToString();

            string messageFormat = "<AptsMsg SessionId=\"{0}\" Action=\"{1}\" ClientIP=\"{2}\"><Slot Id=\"{3}\"><NewId>{4}</NewId></Slot></AptsMsg>";
            string message = string.Format(messageFormat, SecurityElement.Escape(sessionId), SecurityElement.Escape(action), SecurityElement.Escape(ClientIP), SecurityElement.Escape(slotId), SecurityElement.Escape(newId));
            return message;

        }


    }
}
