/*
 * Callback type for file events that receives ScanEventArgs from its sender.
 */
namespace ICSharpCode.SharpZipLib.Core
{
	public delegate void ProcessFileHandler(object sender, ScanEventArgs e);
}
