namespace Cyravex.IO.Zip
{
	/// <summary>
	/// Picked per conflict through IZipService.GetActionOnException; AddAndReplace is 0, the
	/// default.
	/// </summary>
	public enum ZipActions
	{
		/// <summary>
		/// Adds new item and replaces existing item.
		/// </summary>
		AddAndReplace,

		/// <summary>
		/// Adds a new item. If item exists, nothing happens.
		/// </summary>
		AddAndNoReplace,
		/// <summary>
		/// Replaces a existing item. If item not exists, nothing happens.
		/// </summary>
		OnlyReplace
	}
}
