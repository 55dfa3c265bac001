/*
 * Callback types for progress, for a completed file, and for directory or file failures; both
 * failure handlers take ScanFailureEventArgs.
 */
namespace ICSharpCode.SharpZipLib.Core
{
	public delegate void ProgressHandler(object sender, ProgressEventArgs e);
	
	public delegate void CompletedFileHandler(object sender, ScanEventArgs e);
	
	public delegate void DirectoryFailureHandler(object sender, ScanFailureEventArgs e);
	
	public delegate void FileFailureHandler(object sender, ScanFailureEventArgs e);
}
