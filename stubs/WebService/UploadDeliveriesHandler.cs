// Stand-in for the program's web service (HhWebServices), a server that can't be had: the handling of
// its one operation that SoapCore cannot bind, UploadDeliveries(DataSet dsDeliveries, string szFacilityID).
// The program's proxy sends the DataSet as its inline XML schema followed by a diffgram; this reads both
// back into a DataSet, hands it to the service and answers the SOAP 1.1 response (or a SOAP fault).
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.AspNetCore.Http;

namespace StockTaker.WebServiceStub
{
	public class UploadDeliveriesHandler
	{
		private const string k_Operation = "UploadDeliveries";
		private const string k_SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
		private const string k_XmlSchemaNs = "http://www.w3.org/2001/XMLSchema";
		private const string k_DiffgramNs = "urn:schemas-microsoft-com:xml-diffgram-v1";

		private readonly RequestDelegate m_Next;

		public UploadDeliveriesHandler(RequestDelegate next)
		{
			m_Next = next;
		}

		public async Task InvokeAsync(HttpContext context, IHhWebServices service)
		{
			string action = context.Request.Headers["SOAPAction"].ToString().Trim('"');
			if (!HttpMethods.IsPost(context.Request.Method) || action != HhWebServicesContract.Namespace + "/" + k_Operation)
			{
				await m_Next(context);
				return;
			}

			MemoryStream response = new MemoryStream();
			try
			{
				MemoryStream body = new MemoryStream();
				await context.Request.Body.CopyToAsync(body);
				body.Position = 0;
				XmlDocument request = new XmlDocument();
				request.Load(body);

				XmlElement operation = (XmlElement)request.GetElementsByTagName(k_Operation, HhWebServicesContract.Namespace)[0];
				if (operation == null)
					throw new Exception("The request holds no " + k_Operation + " element");
				XmlElement dsElement = operation["dsDeliveries", HhWebServicesContract.Namespace];
				XmlElement facilityElement = operation["szFacilityID", HhWebServicesContract.Namespace];

				bool result = service.UploadDeliveries(ReadDataSet(dsElement), facilityElement == null ? null : facilityElement.InnerText);
				WriteEnvelope(response, w =>
				{
					w.WriteStartElement(k_Operation + "Response", HhWebServicesContract.Namespace);
					w.WriteElementString(k_Operation + "Result", HhWebServicesContract.Namespace, result ? "true" : "false");
					w.WriteEndElement();
				});
				context.Response.StatusCode = StatusCodes.Status200OK;
			}
			catch (Exception ex)
			{
				response.SetLength(0);
				WriteEnvelope(response, w =>
				{
					w.WriteStartElement("soap", "Fault", k_SoapNs);
					w.WriteElementString("faultcode", "soap:Server");
					w.WriteElementString("faultstring", ex.Message);
					w.WriteEndElement();
				});
				context.Response.StatusCode = StatusCodes.Status500InternalServerError;
			}

			context.Response.ContentType = "text/xml; charset=utf-8";
			context.Response.ContentLength = response.Length;
			await context.Response.Body.WriteAsync(response.ToArray(), 0, (int)response.Length);
		}

		// The DataSet from its inline schema and diffgram; null when the argument was not sent
		private static DataSet ReadDataSet(XmlElement dsElement)
		{
			if (dsElement == null || dsElement.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance") == "true")
				return null;

			DataSet dataSet = new DataSet();
			XmlElement schema = dsElement["schema", k_XmlSchemaNs];
			XmlElement diffgram = dsElement["diffgram", k_DiffgramNs];
			if (schema != null)
				dataSet.ReadXmlSchema(new XmlNodeReader(schema));
			if (diffgram != null)
				dataSet.ReadXml(new XmlNodeReader(diffgram), XmlReadMode.DiffGram);
			return dataSet;
		}

		private static void WriteEnvelope(Stream stream, Action<XmlWriter> writeBody)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = new UTF8Encoding(false);
			using (XmlWriter w = XmlWriter.Create(stream, settings))
			{
				w.WriteStartDocument();
				w.WriteStartElement("soap", "Envelope", k_SoapNs);
				w.WriteStartElement("soap", "Body", k_SoapNs);
				writeBody(w);
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteEndDocument();
			}
		}
	}
}
