/*
 * Shared by the scanner stand-ins in this folder (Intermec.DataCollection, HandHeldProducts.Embedded,
 * Symbol.Barcode): the plain source their scans come from on this machine, which has no scan engine.
 * The environment variable STOCKTAKER_SCAN_FILE names a text file; every line appended to it after
 * the reader was made is one scanned code (empty lines are skipped). Without the variable nothing is
 * ever scanned. Lines are handed to the thread that made the reader (the form's UI thread), as the
 * devices raise their read events there.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace DeviceStandIns
{
	internal sealed class ScanFile : IDisposable
	{
		public const string Variable = "STOCKTAKER_SCAN_FILE";
		private const int PollMilliseconds = 100;

		private readonly string path = Environment.GetEnvironmentVariable(Variable);
		private readonly SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();
		private readonly Action<string> deliver;
		private readonly object sync = new object();
		private Timer timer;
		private long position;
		private bool once;
		private bool disposed;

		public ScanFile(Action<string> deliver)
		{
			this.deliver = deliver;
			// Only what is appended from now on counts as scanned.
			position = (!String.IsNullOrEmpty(path) && File.Exists(path)) ? new FileInfo(path).Length : 0;
		}

		/// <summary>
		/// Hands over each new line until Stop; with once, only the next one.
		/// </summary>
		public void Start(bool once)
		{
			lock (sync)
			{
				if (disposed)
					return;
				this.once = once;
				if (timer == null)
					timer = new Timer(delegate { Poll(); }, null, PollMilliseconds, PollMilliseconds);
			}
			// A line already waiting is taken at once, before a quick trigger release can stop it.
			Poll();
		}

		public void Stop()
		{
			lock (sync)
			{
				if (timer != null)
				{
					timer.Dispose();
					timer = null;
				}
			}
		}

		public void Dispose()
		{
			lock (sync)
			{
				disposed = true;
				Stop();
			}
		}

		private void Poll()
		{
			lock (sync)
			{
				while (timer != null)
				{
					string line = ReadLine();
					if (line == null)
						break;
					if (once)
						Stop();
					context.Post(delegate
					{
						// A line taken before the reader was disposed is not handed to a closed form.
						if (!disposed)
							deliver(line);
					}, null);
				}
			}
		}

		private string ReadLine()
		{
			if (String.IsNullOrEmpty(path) || !File.Exists(path))
				return null;

			using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
			{
				// The file was emptied or replaced: read it from its start.
				if (stream.Length < position)
					position = 0;
				stream.Seek(position, SeekOrigin.Begin);

				MemoryStream line = new MemoryStream();
				int b;
				while ((b = stream.ReadByte()) != -1)
				{
					if (b != '\n')
					{
						line.WriteByte((byte) b);
						continue;
					}
					position = stream.Position;
					string text = Encoding.UTF8.GetString(line.ToArray()).TrimEnd('\r');
					if (text.Length > 0)
						return text;
					line.SetLength(0);
				}
				// A line still being written (no newline yet) waits for the next poll.
				return null;
			}
		}
	}
}
