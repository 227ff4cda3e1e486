/*
 * Turns messages into a small XML form and back, and wraps that XML in a framed byte buffer. The
 * static constructor indexes every concrete Message subclass in the assembly by its simple type
 * name. AsXML writes that name, the Id and each public instance property. FromXML looks the name
 * up, creates an instance and sets the properties back. Byte arrays travel as Base64, and other
 * values as strings through Convert.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Xml;
using System.IO;

namespace Galsanor.Comms.Radius.Messaging
{
	/// <summary>
	/// Базовый класс для всех сообщений, передаваемых между сервером и клиентом
	/// </summary>
	public abstract class Message
	{
		private static Dictionary<string, Type> messageTypes = new Dictionary<string, Type>();

		private static XmlWriterSettings xmlWriterSettings = new XmlWriterSettings()
		{
			OmitXmlDeclaration = true
		};

		static Message()
		{
			Type[] types = Assembly.GetExecutingAssembly().GetTypes();
			foreach (Type t in types)
			{
				// Keys are simple names, so two concrete message classes with the same Name in
				// different namespaces make Add throw and the type initializer fail.
				if (!t.IsAbstract && typeof(Message).IsAssignableFrom(t))
					messageTypes.Add(t.Name, t);
			}
		}

		/// <summary>
		/// Id сообщения для обеспечения синхронного вызова
		/// </summary>
		public int Id { get; set; }

		internal byte[] AsFrame()
		{
			string xml = AsXML();
			int xmlByteCount = Encoding.UTF8.GetByteCount(xml);

			// The header is followed directly by the UTF-8 XML; for example, a 100-byte body gives
			// a buffer of FrameHeader.Length + 100 bytes.
			byte[] buf = new byte[FrameHeader.Length + xmlByteCount];

			FrameHeader fh = new FrameHeader(xmlByteCount, FrameOptions.Default);
			fh.AsByteArray().CopyTo(buf, 0);

			Encoding.UTF8.GetBytes(xml, 0, xml.Length, buf, FrameHeader.Length);
			return buf;
		}

		internal string AsXML()
		{
			XmlDocument doc = new XmlDocument();

			XmlElement elm = (XmlElement)
				doc.AppendChild(doc.CreateElement("M"));
			// FromXML finds the class by this name, so a peer must use the same class names.
			elm.SetAttribute("T", this.GetType().Name);
			elm.SetAttribute("Id", this.Id.ToString());

			// Id is itself a public property, so it is written both as an attribute and as a P
			// element; FromXML sets it from both, and the element is applied last.
			foreach (PropertyInfo pi in this.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				XmlElement pe = (XmlElement)
					elm.AppendChild(doc.CreateElement("P"));

				pe.SetAttribute("N", pi.Name);

				object val = pi.GetValue(this, null);

				string sVal = null;
				if (val is byte[])
					sVal = Convert.ToBase64String((byte[])val);
				else
					sVal = Convert.ToString(val);

				pe.SetAttribute("V", sVal);
			}

			StringBuilder xmlBuilder = new StringBuilder();

			using (XmlWriter xw = XmlWriter.Create(xmlBuilder, xmlWriterSettings))
				doc.Save(xw);

			return xmlBuilder.ToString();
		}

		internal static Message FromXML(string xml)
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, LoadXml does not fetch external resources named in the text.
			doc.XmlResolver = null;
			doc.LoadXml(xml);
			XmlElement elm = doc.DocumentElement;

			if (elm.Name != "M")
				throw new Exception("wrong message structure");
			string msgType = doc.DocumentElement.GetAttribute("T");
			Type msgT;
			if (!messageTypes.TryGetValue(msgType, out msgT))
				throw new Exception("unknown message type '" + msgType + "'");

			Message msg = (Message)Activator.CreateInstance(msgT);
			msg.Id = Convert.ToInt32(elm.GetAttribute("Id"));

			foreach (XmlElement pe in elm.ChildNodes)
			{
				if (pe == null) continue;
				if (pe.Name != "P") continue;

				string propName = pe.GetAttribute("N");
				PropertyInfo pi = msgT.GetProperty(propName, BindingFlags.Instance | BindingFlags.Public);
				string sVal = pe.GetAttribute("V");
				object val;
				if (pi.PropertyType == typeof(byte[]))
				{
					val = Convert.FromBase64String(sVal);
				}
				else
				{
					// Properties other than byte arrays are parsed from their text, for example
					// "True" into a bool or "42" into an int.
					val = Convert.ChangeType(sVal, pi.PropertyType);
				}

				pi.SetValue(msg, val, null);
			}

			return msg;
		}
	}

	public abstract class Request : Message { }

	/// <summary>
	/// В случае неудачного выполнения метода указывает код и описание ошибки
	/// </summary>
	public class Response : Message
	{
		/// <summary>
		/// Код возврата (0 - успех, !=0 - описывается ошибка)
		/// </summary>
		public int Result { get; set; }

		/// <summary>
		/// Описание ошибки (только, если Result != 0)
		/// </summary>
		public string Message { get; set; }
	}

	public abstract class Callback : Message { }
}
