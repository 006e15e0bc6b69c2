/*
 * Converts between the request and response models and XML. Serialize writes a request element
 * with an optional user attribute, one command element per Command carrying name and status, and
 * nested param elements with their text in CDATA. Deserialize reads each result child of the root
 * into a Result and its descendant elements into Param trees, keeping local names and attribute
 * values. TryDeserialize is the non-throwing check used to decide whether a body is a Response.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Sollador.DataSpider.WebStudio.Models.Communication {
    /// <summary>
    /// Command、CommandLinkのシリアライズ、デシリアライズを行うクラス。
    /// </summary>
    public class XmlSerializer {
        /// <summary>
        /// UTF-8 without a byte-order mark, so the string decoded from the bytes does not start
        /// with a BOM character.
        /// </summary>
        private static System.Text.Encoding UTF8_ENCODING = new UTF8Encoding(false);

        /// <summary>
        /// Requestをシリアライズする。
        /// </summary>
        public static string Serialize(Request request, string userName) {
            MemoryStream stream = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings { Encoding = UTF8_ENCODING, Indent = true };
            // The StreamWriter sits between XmlWriter and the stream, so the writer must be
            // disposed before the stream is read, or buffered output is missing.
            XmlWriter writer = XmlWriter.Create(new StreamWriter(stream, UTF8_ENCODING), settings);
            try {
                writer.WriteStartDocument();
                writer.WriteStartElement("request");
                // A null or empty user name writes no user attribute at all.
                if (!string.IsNullOrEmpty(userName)) {
                    writer.WriteAttributeString("user", userName);
                }
                foreach (Command command in request.Commands) {
                    Serialize(command, writer);
                }
                writer.WriteEndElement();
            } finally {
                if (writer != null) ((IDisposable) writer).Dispose();
            }

            // Read after the writer is disposed, so every byte has been flushed to the stream.
            var bytes = stream.ToArray();
            return UTF8_ENCODING.GetString(bytes, 0, bytes.Length);
        }

        private static void Serialize(Command command, XmlWriter writer) {
            writer.WriteStartElement("command");
            writer.WriteAttributeString("name", command.Name);
            writer.WriteAttributeString("status", command.Status);
            foreach (Param param in command.Params) {
                Serialize(param, writer);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Paramをシリアライズする。
        /// </summary>
        public static string Serialize(Param param) {
            StringBuilder sb = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(sb)) {
                Serialize(param, writer);
            }
            return sb.ToString();
        }

        private static void Serialize(Param param, XmlWriter writer) {
            writer.WriteStartElement(param.Name);
            foreach (string attrName in param.GetAttributeNames()) {
                writer.WriteAttributeString(attrName, param[attrName]);
            }
            // Text defaults to an empty string, so a Param without text still writes an empty
            // CDATA section.
            if (param.Text != null) {
                writer.WriteCData(param.Text);
            }
            foreach (Param child in param.GetParams()) {
                Serialize(child, writer);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// sessionメソッドのResponseをデシリアライズする。
        /// </summary>
        public static void Deserialize(Response response, string xml) {
            using (TextReader reader = new StringReader(xml))
            {
                XDocument document = XDocument.Load(reader);
                // The root element's name is not checked; only its direct children named result
                // are read, and any others are skipped.
                foreach (XElement resultElement in document.Root.Elements("result")) {
                    XAttribute nameAttr = resultElement.Attribute("name");
                    // A missing name becomes an empty string, and a missing status becomes "ok",
                    // which is never a server error.
                    string name = nameAttr == null ? "" : nameAttr.Value;

                    XAttribute statusAttr = resultElement.Attribute("status");
                    string status = statusAttr == null ? "ok" : statusAttr.Value;

                    Result result = new Result(name, status);
                    Deserialize(result, resultElement);

                    response.AddResult(result);
                }
            }
        }

        private static void Deserialize(Result result, XElement resultElement) {
            foreach (XElement element in resultElement.Elements()) {
                Param param = new Param(element.Name.LocalName);
                foreach (XAttribute attr in element.Attributes()) {
                    param.Attr(attr.Name.LocalName, attr.Value);
                }
                // XElement.Value joins the text of all descendants, so a parent's Text also
                // includes its children's text.
                param.Text = element.Value;
                result.AddParam(param);
                Deserialize(param, element);
            }
        }

        private static void Deserialize(Param param, XElement paramElement) {
            foreach (XElement element in paramElement.Elements()) {
                Param child = new Param(element.Name.LocalName);
                foreach (XAttribute attr in element.Attributes()) {
                    child.Attr(attr.Name.LocalName, attr.Value);
                }
                child.Text = element.Value;

                param.AddParam(child);
                Deserialize(child, element);
            }
        }

        /// <summary>
        /// sessionメソッドのデータが正しいXMLかを検査する。
        /// </summary>
        public static bool TryDeserialize(Response response, string data) {
            // XDocument.Load runs before any Result is added, so on a false return the Response
            // stays empty. Only XmlException is caught; other exceptions propagate.
            try {
                XmlSerializer.Deserialize(response, data);
                return true;
            } catch (XmlException) {
                return false;
            }
        }
    }
}
