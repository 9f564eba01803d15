using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.ValueObjects;
using Cyravex.Units;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.ViewModels.Details
{
	/// <summary>
	/// Property view model.
	/// </summary>
	[DebuggerDisplay("Key={Key}, Value={Value}, Properties-Count={Properties.Count}")]
	internal class PropertyViewModel : CompareItemViewModel
	{
		#region Constructor(s)

		/// <summary>
		/// Ctor.
		/// Initial for property item.
		/// This constructor is not use for datasource/compare list.
		/// </summary>
		private PropertyViewModel() : base(null)
		{
		}

		/// <summary>
		/// Ctor.
		/// Intial for property table.
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="value">Value</param>
		/// <param name="currentCulture">Current culture info</param>
		public PropertyViewModel(string key, ValueWithUnit value, CultureInfo currentCulture) : base(null)
		{
			this.Key = key;
			this.Value = value;
			this._currentCulture = currentCulture;
		}
		/// <summary>
		/// Ctor.
		/// Initial for technical structure item.
		/// </summary>
		/// <param name="structureObject">Technical structure object</param>
		public PropertyViewModel(TechnicalStructureObject structureObject) : base(null)
		{
			this._structureObject = structureObject;
			this.Key = structureObject.StructureKey;
			this.NumericRangeItemKeys = structureObject.NumericRangeItems;
		}
		/// <summary>
		/// Ctor.
		/// Initial for simple property item, scr. Devices view.
		/// </summary>
		/// <param name="key">Key</param>
		public PropertyViewModel(string key) : this(new TechnicalStructureObject(key, "FeatureText", "0", null))
		{
			this._isSimpleProperty = true;
		}

		/// <summary>
		/// Ctor.
		/// Intial for collecting properties.
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="collectedProperties">Collected properties</param>
		public PropertyViewModel(string key, IEnumerable<PropertyViewModel> collectedProperties) : base(null)
		{
			this.Key = key;
			this._collectedProperties = collectedProperties;

			// Set Value for column merge
			this.Value = ValueWithUnit.Create(this.DisplayValue, Unit.String, null);
		}

		#endregion

		#region Property(s)

		/// <summary>
		/// Display value.
		/// Contains Value and Unit, only for display.
		/// </summary>
		public string DisplayValue
		{
			get
			{
				// Collected values take precedence over Value; the field starts as an empty list,
				// so Any() never sees null.
				if (this._collectedProperties.Any())
				{
					// Collect displayvalue
					return string.Join("; ", this._collectedProperties.Select(prop => prop.DisplayValue));
				}
				if (null == this.Value)
				{
					return string.Empty;
				}

				string unitSymbol;
				// Number, String and Bool get no unit suffix; any other unit is appended after a
				// space, e.g. "230 V".
				if (this.Value.Unit == Unit.Number)
				{
					unitSymbol = String.Empty;
				}
				else if (this.Value.Unit == Unit.String)
				{
					unitSymbol = String.Empty;
				}
				else if (this.Value.Unit == Unit.Bool)
				{
					unitSymbol = String.Empty;
				}
				else
				{
					unitSymbol = string.Format(" {0}", this.Value.Unit.Symbol);
				}

				var formattedValue = string.Format("{0}{1}", this.Value.AsUnit(this.Value.Unit).AsDisplayValue(this._currentCulture, false), unitSymbol);
				// The formatted value is looked up as an id text, so string values such as keys
				// come back translated.
				return this.ProductService.GetIdText(formattedValue, this.LocaleAppComponent.CurrentCulture, true);
			}
		}
		/// <summary>
		/// Indentation of the structure property.
		/// </summary>
		public int Indentation
		{
			get
			{
				// Properties without a structure object are not indented.
				var indentation = this._structureObject == null ? 0 : this._structureObject.StructureIndentation;
				return indentation;
			}
		}
		/// <summary>
		/// <see langword="true" /> if property is type header; otherwise, <see langword="false" />
		/// Only valid for the structure property.
		/// </summary>
		public bool IsHeaderType
		{
			get
			{
				return this._structureObject != null && this._structureObject.StructureType == TechnicalStructureObject.TechnicalStructureTypes.Header;
			}
		}
		/// <summary>
		/// Key
		/// </summary>
		public string Key { get; private set; }
		/// <summary>
		/// Numeric range items, the Min and Max ValueWithUnit.
		/// </summary>
		public IEnumerable<string> NumericRangeItemKeys { get; set; }
		/// <summary>
		/// Text to set to the header.
		/// </summary>
		public override string Text
		{
			get
			{
				// A null or empty key is returned as is, without a service lookup.
				if (string.IsNullOrEmpty(this.Key))
				{
					return this.Key;
				}

				if (this._isSimpleProperty)
				{
					// Simple property needs an IdText not a TechText
					// Is a DataSourceName or DataName (in Column 'Data with unit') from Product class property
					return this.ProductService.GetIdText(this.Key, this.LocaleAppComponent.CurrentCulture, false);
				}

				return this.ProductService.GetTechnicalText(this.Key, this.LocaleAppComponent.CurrentCulture);
			}
		}
		/// <summary>
		/// ValueWithUnit
		/// </summary>
		public ValueWithUnit Value { get; set; }
		#endregion

		#region Method(s)

		/// <summary>
		/// Copy property.
		/// </summary>
		/// <returns>Property</returns>
		public PropertyViewModel Copy()
		{
			// The copy shares the structure object, Value and range keys, gets no culture, and has
			// no collected properties.
			return new PropertyViewModel
			{
				_isSimpleProperty = this._isSimpleProperty,
				_structureObject = this._structureObject,
				Value = this.Value,
				Key = this.Key,
				NumericRangeItemKeys = this.NumericRangeItemKeys,
			};
		}
		#endregion

		#region Fields

		private readonly IEnumerable<PropertyViewModel> _collectedProperties = new List<PropertyViewModel>();
		private readonly CultureInfo _currentCulture;

		private bool _isSimpleProperty;
		private TechnicalStructureObject _structureObject;
		#endregion
	}
}
