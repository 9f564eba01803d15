/*
 * Reads and writes placement values (position, size, Z order, placement and visibility flags) in
 * the property dictionary of an IKeyValueContainer. Each key is the prefix plus a fixed suffix, so
 * several network types can keep separate placement data in one container by using different
 * prefixes. The class holds only the dictionary reference and the prefix, and every value lives in
 * the container.
 */
using Cyravex.Collections.Generic;
using Cyravex.Collections.ObjectModel;

namespace Cyravex.Business.SelectionTool.Model.ValueObjects
{
	/// <summary>
	/// Kapselt den Zugriff auf die netzwerktypspezifischen 
	/// Platzierungsdaten in der Instanz einer IIdentifiable-Implementierung.
	/// </summary>
	public class NetworkPlacement
	{
		#region Fields

		/// <summary>
		/// The Properties dictionary is fetched once in the constructor; if the container later
		/// swaps in another dictionary, this object does not see it.
		/// </summary>
		private readonly ObservableDictionary<string, object> _container;
		private readonly string _prefix;

		#endregion

		#region Public Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="NetworkPlacement" /> class.
		/// </summary>
		/// <param name="container">The container containing networktype specific placement-data.</param>
		/// <param name="networkPropertiesPrefix">The key prefix of the network-type properties.</param>
		public NetworkPlacement(
			IKeyValueContainer<string, object> container,
			string networkPropertiesPrefix)
		{
			// A null container throws NullReferenceException here.
			_container = container.Properties;
			_prefix = networkPropertiesPrefix;
		}

		#endregion

		#region Public Properties

		public double? Height
		{
			// Each getter reads through the container's typed accessor, and each setter stores the
			// nullable value under the same key.
			get { return _container.GetKeyValueAsDouble(HeightPropertyName); }
			set { _container.SetKeyValue(HeightPropertyName, value); }
		}

		/// <summary>
		/// A missing or null Placement counts as not placed.
		/// </summary>
		public bool IsPlaced
		{
			get { return Placement ?? false; }
		}

		public bool? Placement
		{
			get { return _container.GetKeyValueAsBoolean(PlacementPropertyName); }
			set { _container.SetKeyValue(PlacementPropertyName, value); }
		}

		public bool? Visibility
		{
			get { return _container.GetKeyValueAsBoolean(VisibilityPropertyName); }
			set { _container.SetKeyValue(VisibilityPropertyName, value); }
		}

		public double? Width
		{
			get { return _container.GetKeyValueAsDouble(WidthPropertyName); }
			set { _container.SetKeyValue(WidthPropertyName, value); }
		}

		public double? X
		{
			get { return _container.GetKeyValueAsDouble(XPropertyName); }
			set { _container.SetKeyValue(XPropertyName, value); }
		}

		public double? Y
		{
			get { return _container.GetKeyValueAsDouble(YPropertyName); }
			set { _container.SetKeyValue(YPropertyName, value); }
		}

		/// <summary>
		/// Z is read as an int, while the other coordinates are doubles.
		/// </summary>
		public int? Z
		{
			get { return _container.GetKeyValueAsInt32(ZPropertyName); }
			set { _container.SetKeyValue(ZPropertyName, value); }
		}

		#endregion

		#region Private Properties

		private string HeightPropertyName
		{
			// The key is the prefix plus the suffix. With prefix "Profinet" this gives
			// "ProfinetHeight"; a null prefix gives just "Height", because string concatenation
			// treats null as empty.
			get { return _prefix + "Height"; }
		}

		private string PlacementPropertyName
		{
			get { return _prefix + "Placement"; }
		}

		private string VisibilityPropertyName
		{
			get { return _prefix + "Visibility"; }
		}

		private string WidthPropertyName
		{
			get { return _prefix + "Width"; }
		}

		private string XPropertyName
		{
			get { return _prefix + "X"; }
		}

		private string YPropertyName
		{
			get { return _prefix + "Y"; }
		}

		private string ZPropertyName
		{
			get { return _prefix + "Z"; }
		}

		#endregion
	}
}
