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
		OnlyReplace,

		/// <summary>
		/// The names the zip service reads: Add replaces, AddNew never replaces, Update only replaces.
		/// </summary>
		Add = AddAndReplace,
		AddNew = AddAndNoReplace,
		Update = OnlyReplace,

		/// <summary>
		/// Keeps the folder structure of the packed sources, so unpacking recreates it.
		/// </summary>
		CreateCompleteFileStructure
	}
}
