/*
 * Callback type for directory events that receives DirectoryEventArgs from its sender.
 */
namespace ICSharpCode.SharpZipLib.Core
{
	public delegate void ProcessDirectoryHandler(object sender, DirectoryEventArgs e);
}
