/*
 * Conflict kinds a zip exception reports: existing file or folder.
 */
namespace Cyravex.IO.Zip
{
	public enum ZipExceptionStatus
	{
		ExistingFile,
		ExistingFolder
	}
}
