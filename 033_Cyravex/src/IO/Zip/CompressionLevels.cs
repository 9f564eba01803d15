namespace Cyravex.IO.Zip
{
	/// <summary>
	/// Represents an identifiers of a compression level
	/// </summary>
	public enum CompressionLevels
	{
		/// <summary>
		/// Compress files as much as possible.
		/// </summary>
		Low,
		/// <summary>
		/// Compress files relatively.
		/// </summary>
		Middle,
		/// <summary>
		/// Compress files as less as possible.
		/// </summary>
		High
	}
}
