namespace ICSharpCode.SharpZipLib.GZip
{
	/// <summary>
	/// This class contains constants used for gzip.
	/// </summary>
	public sealed class GZipConstants
	{
		/// <summary>
		/// Magic number found at start of GZIP header
		/// </summary>
		public const int GZIP_MAGIC = 0x1F8B;

		/// <summary>
		/// Flag bit mask for text enty
		/// </summary>
		public const int FTEXT = 0x01;

		/// <summary>
		/// Flag bit mask for ehder CRC
		/// </summary>
		public const int FHCRC = 0x02;

		/// <summary>
		/// Flag bit mask for extra fields.
		/// </summary>
		public const int FEXTRA = 0x04;

		/// <summary>
		/// Flag bit mask for file name present
		/// </summary>
		public const int FNAME = 0x08;

		/// <summary>
		/// Flag bit mask for comment present
		/// </summary>
		public const int FCOMMENT = 0x10;

		#region Contructors
		private GZipConstants()
		{
			// Prevent construction.
		}
		#endregion
	}
}
