namespace Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects
{
	/// <summary>
	/// Defines a value object with the data that represents the collection of modules and their characteristics.
	/// </summary>
	public class ModuleRowBackup
	{
		/// <summary>
		/// Gets or sets the manufacturer's article number (canonical form).
		/// </summary>
		public string Mlfb { get; set; }

		/// <summary>
		/// Gets or sets the type of connection (curved or straight).
		/// </summary>
		public string ConnectionType { get; set; }

		/// <summary>
		/// Gets or sets the count number of module.
		/// </summary>
		public int? Count2Option { get; set; }

		/// <summary>
		/// Gets or sets manually selected amount of modules used for a row.
		/// </summary>
		public int? CountOption { get; set; }

		/// <summary>
		/// Gets or sets the scope of module that should be added to the unit.
		/// </summary>
		public string ModuleScope { get; set; }

		/// <summary>
		/// Gets or sets the type of module.
		/// </summary>
		public string ModuleType { get; set; }

		/// <summary>
		/// Gets or sets the availability of temperature option.
		/// </summary>
		public bool Temperature { get; set; }
	}
}
