/*
 * Runs the web service as a separate dotnet process for a test class, on a loopback port chosen
 * once, so Stop and Start bring it back at the same Url. Start launches HhWebServiceStub.dll with
 * the data folder beside it and a fresh temporary uploads folder. It returns only once a TCP
 * connection succeeds. Uploads gives the folder where the service keeps uploaded files for each
 * facility and folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace StockTaker.Tests
{
	/// <summary>
	/// The web-service stand-in (stubs/WebService), started on a free port of this machine with
	/// the data it ships and a fresh uploads folder.
	/// </summary>
	public sealed class WebService : IDisposable
	{
		Process m_Process;
		public readonly int Port;
		public readonly string UploadsDir;

		public static string RepoDir
		{
			get
			{
				// Walks up from the program's folder to the first folder that holds
				// StockTaker.csproj.
				string dir = TestEnv.ExeDir;
				while (!File.Exists(Path.Combine(dir, "StockTaker.csproj")))
					dir = Path.GetDirectoryName(dir);
				return dir;
			}
		}

		public string Url
		{
			get { return "http://127.0.0.1:" + Port + "/HhWebServices.asmx"; }
		}

		public WebService()
		{
			// Port 0 lets the system pick a free port; the probe is stopped so the service can
			// bind to it.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			UploadsDir = Path.Combine(Path.GetTempPath(), "hhws-uploads-" + Guid.NewGuid().ToString("N"));
			Start();
		}

		public void Start()
		{
			string stub = Path.Combine(RepoDir, "stubs", "WebService");
			ProcessStartInfo psi = new ProcessStartInfo("dotnet",
				string.Format("\"{0}\" --urls http://127.0.0.1:{1} --data \"{2}\" --uploads \"{3}\"",
					Path.Combine(stub, "bin", "Debug", "net10.0", "HhWebServiceStub.dll"), Port, Path.Combine(stub, "Data"), UploadsDir));
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			psi.RedirectStandardError = true;
			m_Process = Process.Start(psi);
			// Output is read and discarded so that a full pipe cannot block the process.
			m_Process.OutputDataReceived += (s, e) => { };
			m_Process.ErrorDataReceived += (s, e) => { };
			m_Process.BeginOutputReadLine();
			m_Process.BeginErrorReadLine();
			// Up to 300 tries, 100 ms apart (about 30 seconds), for the port to accept a
			// connection.
			for (int i = 0; i < 300; i++)
			{
				try
				{
					using (TcpClient client = new TcpClient("127.0.0.1", Port))
						return;
				}
				catch (SocketException)
				{
					Thread.Sleep(100);
				}
			}
			throw new Exception("the web-service stand-in did not start");
		}

		public void Stop()
		{
			if (m_Process != null && !m_Process.HasExited)
			{
				m_Process.Kill();
				// Waits until the process has exited before Start can run again on the same port.
				m_Process.WaitForExit();
			}
			m_Process = null;
		}

		public string Uploads(string facility, string folder)
		{
			return Path.Combine(UploadsDir, facility, folder);
		}

		public void Dispose()
		{
			Stop();
		}
	}
}
