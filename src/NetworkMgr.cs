/*
 * Reports a network as present when the first address resolved for the device's host name is not
 * 127.0.0.1. Reading Connected also installs, process-wide, a certificate policy.
 */
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;

namespace StockTaker
{
	public class NetworkMgr
	{
		public static bool Connected
		{
			get
			{
				bool ipPresent = false;
				try
				{
					string hostname = Dns.GetHostName();
					IPHostEntry ipEntry = Dns.GetHostByName(hostname);
					string localEP = ipEntry.AddressList[0].ToString();
					ServicePointManager.CertificatePolicy = new TrustAllCertifcatePolicy();
					IPAddress locaddr = IPAddress.Parse("127.0.0.1");
					ipPresent = (localEP != locaddr.ToString() ? true : false);
				}
				catch
				{
					// Any failure in the lookup or indexing counts as not connected.
					return false;
				}			
				return ipPresent;
			}
		}
	
	}

	public class TrustAllCertifcatePolicy : System.Net.ICertificatePolicy
	{
		public TrustAllCertifcatePolicy()
		{
		}
		public bool CheckValidationResult(ServicePoint sp,X509Certificate cert, WebRequest req, int problem)
		{
			// Accepts a certificate only when no problem code is reported.
			return problem == 0;
		}
	}



}
