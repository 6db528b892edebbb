// Stand-in for the program's web service (HhWebServices), a server that can't be had: serves the 13
// operations at http://127.0.0.1:8090/HhWebServices.asmx (another address with --urls).
//   --data DIR     or HHWS_DATA_DIR     the data files (default: Data beside this file)
//   --uploads DIR  or HHWS_UPLOADS_DIR  where uploads and the waiting NPR files are kept (default: Uploads beside this file)
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel.Channels;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using SoapCore;

namespace StockTaker.WebServiceStub
{
	public static class Program
	{
		private const string k_DefaultUrl = "http://127.0.0.1:8090";

		public static void Main(string[] args)
		{
			WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
			string projectDir = typeof(Program).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
				.First(a => a.Key == "ProjectDir").Value;
			StubFolders folders = new StubFolders(
				builder.Configuration["data"] ?? builder.Configuration["HHWS_DATA_DIR"] ?? Path.Combine(projectDir, "Data"),
				builder.Configuration["uploads"] ?? builder.Configuration["HHWS_UPLOADS_DIR"] ?? Path.Combine(projectDir, "Uploads"));
			Directory.CreateDirectory(folders.UploadsDir);

			if (builder.Configuration["urls"] == null)
				builder.WebHost.UseUrls(k_DefaultUrl);
			builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
			builder.Logging.AddFilter("SoapCore", LogLevel.Warning);
			builder.Services.AddSingleton(folders);
			builder.Services.AddSingleton<IHhWebServices, HhWebServicesStub>();
			builder.Services.AddSoapCore();

			WebApplication app = builder.Build();
			app.UseMiddleware<UploadDeliveriesHandler>();
			((IApplicationBuilder)app).UseSoapEndpoint<IHhWebServices>(options =>
			{
				options.Path = HhWebServicesContract.Path;
				options.EncoderOptions = new[] { new SoapEncoderOptions { MessageVersion = MessageVersion.Soap11 } };
				options.SoapSerializer = SoapSerializer.XmlSerializer;
			});

			Console.WriteLine("HhWebServices stand-in: data " + folders.DataDir + ", uploads " + folders.UploadsDir);
			app.Run();
		}
	}
}
