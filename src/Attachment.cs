using System;
using System.IO;
using System.Xml;

namespace AlnoLor
{
    public class Attachment
    {
        /// <summary>
        /// Adds each file of the folder attachmentPath to the record XML, with its file name and its bytes in base64
        /// </summary>
        public String AddPhysicalAttachments(String attachmentPath, String recordXml)
        {
            if (String.IsNullOrEmpty(attachmentPath))
                return recordXml;

            XmlDocument record = new XmlDocument();
            record.LoadXml(recordXml);
            String ns = record.DocumentElement.NamespaceURI;

            foreach (String file in Directory.GetFiles(attachmentPath))
            {
                XmlElement attachment = record.CreateElement("Attachment", ns);
                attachment.AppendChild(record.CreateElement("FileName", ns)).InnerText = Path.GetFileName(file);
                attachment.AppendChild(record.CreateElement("Data", ns)).InnerText = Convert.ToBase64String(File.ReadAllBytes(file));
                record.DocumentElement.AppendChild(attachment);
            }
            return record.OuterXml;
        }
    }
}
