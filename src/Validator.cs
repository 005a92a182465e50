using System;
using System.Xml;

namespace AlnoLor
{
    public static class Validator
    {
        /// <summary>
        /// Reads the clinical system's EWDS reply: outcome and error from the reply, response becomes
        /// the inner XML of its Content. Returns 1 when the reply says Success, else 0.
        /// </summary>
        public static int ValidateXMLContent(ref object response, ref object error, ref object outcome)
        {
            try
            {
                XmlDocument reply = new XmlDocument();
                reply.LoadXml(response == null ? String.Empty : response.ToString());

                outcome = reply.SelectSingleNode(BelnoRaConstants.OutcomePath).InnerText;
                error = InnerText(reply.SelectSingleNode(BelnoRaConstants.ExtendedDetailPath));

                XmlNode content = reply.SelectSingleNode(BelnoRaConstants.ContentPath);
                response = content == null ? String.Empty : content.InnerXml;

                return InnerText(reply.SelectSingleNode(BelnoRaConstants.SuccessPath)).Equals("true", StringComparison.OrdinalIgnoreCase)
                    ? BelnoRaConstants.Success : BelnoRaConstants.Fail;
            }
            catch (Exception e)
            {
                error = "Invalid reply from the clinical system: " + e.Message;
                outcome = BelnoRaConstants.ReferToError.ToString();
                return BelnoRaConstants.Fail;
            }
        }

        private static String InnerText(XmlNode node)
        {
            return node == null ? String.Empty : node.InnerText;
        }
    }
}
