/*
 * Blocking stream helpers: ReadFully fills an exact byte range or throws, and the Copy overloads
 * pump a source into a destination through a caller-supplied buffer. The progress overloads also
 * report throttled updates to a handler that can stop the copy.
 */
using System.IO;
using System;
namespace ICSharpCode.SharpZipLib.Core
{
	public sealed class StreamUtils
	{
		public static void ReadFully(Stream stream, byte[] buffer)
		{
			StreamUtils.ReadFully(stream, buffer, 0, buffer.Length);
		}
		public static void ReadFully(Stream stream, byte[] buffer, int offset, int count)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}
			if (offset < 0 || offset > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("offset");
			}
			if (count < 0 || offset + count > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("count");
			}
			// Stream.Read may return fewer bytes than asked, so the loop keeps reading; a zero
			// return before count reaches zero means the stream ended early and raises
			// EndOfStreamException.
			while (count > 0)
			{
				int num = stream.Read(buffer, offset, count);
				if (num <= 0)
				{
					throw new EndOfStreamException();
				}
				offset += num;
				count -= num;
			}
		}
		public static void Copy(Stream source, Stream destination, byte[] buffer)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			if (destination == null)
			{
				throw new ArgumentNullException("destination");
			}
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}
			if (buffer.Length < 128)
			{
				throw new ArgumentException("Buffer is too small", "buffer");
			}
			bool flag = true;
			while (flag)
			{
				int num = source.Read(buffer, 0, buffer.Length);
				if (num > 0)
				{
					destination.Write(buffer, 0, num);
				}
				else
				{
					destination.Flush();
					flag = false;
				}
			}
		}
		public static void Copy(Stream source, Stream destination, byte[] buffer, ProgressHandler progressHandler, TimeSpan updateInterval, object sender, string name)
		{
			StreamUtils.Copy(source, destination, buffer, progressHandler, updateInterval, sender, name, -1L);
		}
		public static void Copy(Stream source, Stream destination, byte[] buffer, ProgressHandler progressHandler, TimeSpan updateInterval, object sender, string name, long fixedTarget)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			if (destination == null)
			{
				throw new ArgumentNullException("destination");
			}
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}
			if (buffer.Length < 128)
			{
				throw new ArgumentException("Buffer is too small", "buffer");
			}
			if (progressHandler == null)
			{
				throw new ArgumentNullException("progressHandler");
			}
			bool flag = true;
			DateTime now = DateTime.Now;
			long num = 0L;
			long num2 = 0L;
			// The total is fixedTarget when it is zero or more, otherwise the remaining length of
			// a seekable source, otherwise 0.
			if (fixedTarget >= 0L)
			{
				num2 = fixedTarget;
			}
			else
			{
				if (source.CanSeek)
				{
					num2 = source.Length - source.Position;
				}
			}
			ProgressEventArgs e = new ProgressEventArgs(name, num, num2);
			progressHandler(sender, e);
			// flag2 is true while the latest byte count has been reported; it triggers one final
			// report after the loop unless an interval report already covered the last bytes.
			bool flag2 = true;
			while (flag)
			{
				int num3 = source.Read(buffer, 0, buffer.Length);
				if (num3 > 0)
				{
					num += (long)num3;
					flag2 = false;
					destination.Write(buffer, 0, num3);
				}
				else
				{
					destination.Flush();
					flag = false;
				}
				// Reports at most once per updateInterval. The handler can stop the copy by
				// clearing ContinueRunning, and then the destination is not flushed here. Example:
				// a copy that finishes within one interval gets only the initial 0-byte report and
				// the final report.
				if (DateTime.Now - now > updateInterval)
				{
					flag2 = true;
					now = DateTime.Now;
					e = new ProgressEventArgs(name, num, num2);
					progressHandler(sender, e);
					flag = e.ContinueRunning;
				}
			}
			if (!flag2)
			{
				e = new ProgressEventArgs(name, num, num2);
				progressHandler(sender, e);
			}
		}
		private StreamUtils()
		{
		}
	}
}
