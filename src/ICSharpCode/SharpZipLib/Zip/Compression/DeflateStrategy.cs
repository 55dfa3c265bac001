/*
 * Deflate strategy choices: default, filtered, or Huffman-only coding.
 */
namespace ICSharpCode.SharpZipLib.Zip.Compression
{
	public enum DeflateStrategy
	{
		Default = 0,
		Filtered = 1,
		HuffmanOnly = 2
	}
}
