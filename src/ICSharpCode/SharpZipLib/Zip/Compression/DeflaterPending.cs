/*
 * PendingBuffer created with a 65536-byte buffer size; it adds no other behaviour.
 */
namespace ICSharpCode.SharpZipLib.Zip.Compression
{
	public class DeflaterPending : PendingBuffer
	{
		public DeflaterPending() : base(65536)
		{
		}
	}
}
