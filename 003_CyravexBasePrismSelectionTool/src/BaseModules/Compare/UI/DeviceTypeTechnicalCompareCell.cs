/*
 * Produces the display text of one device-type compare cell from its raw value. ToString returns
 * the raw value unchanged, in this order, for integers, for PriceType, for values double.TryParse
 * accepts under the current culture, and for MlfbType. Otherwise it looks up text ids through the
 * product service in the current locale's culture.
 */
#region using

using System;
using System.Text;
using System.Text.RegularExpressions;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

#endregion

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.UI
{
    /// <summary>
    /// UI model that represents a technical compare row in relation to a specific column
    /// </summary>
    internal class DeviceTypeTechnicalCompareCell
    {
        #region constants

        /// <summary>
        /// The constructor's type string is compared against these by ordinal string equality; any
        /// other string is treated like DefaultType.
        /// </summary>
        public const string DefaultType = "DefaultType";
        public const string MlfbType = "MlfbType";
        public const string PriceType = "PriceType";

        #endregion 

        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceTypeTechnicalCompareCell"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="technicalCompareType"></param>
        public DeviceTypeTechnicalCompareCell(string value, string technicalCompareType = DefaultType)
        {
            _technicalCompareType = technicalCompareType;
            this.CellValue = value;
        }

        #endregion // constructor

        #region Properties

        /// <summary>
        /// Raw value of the cell
        /// </summary>
        /// <value>
        /// The cell value.
        /// </value>
        public string CellValue { get; set; }
        #endregion
        #region methods

        /// <summary>
        /// Gets a string that represents both the cellname and the cell value
        /// </summary>
	    public override string ToString()
        {
            // Both services are resolved before the empty check, so they must be registered even
            // for cells whose value is empty.
            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            var localeService = ServiceLocator.Current.GetInstance<Locale.ILocaleAppComponent>();

            if (string.IsNullOrEmpty(this.CellValue)) return string.Empty;

            int value;
            if (Int32.TryParse(this.CellValue, out value)) return this.CellValue;

            if (_technicalCompareType == PriceType)
                return this.CellValue;

            double doubleValue;
            if (double.TryParse(this.CellValue, out doubleValue))
                return this.CellValue;

            if (_technicalCompareType == MlfbType)
                return this.CellValue;

            // Each comma-separated entry is looked up on its own; entries whose lookup returns
            // null are dropped instead of falling back to the raw text.
            if (this.CellValue.Contains(","))
            {
                var valueArray = Regex.Split(this.CellValue, ",");
                var buildValue = new StringBuilder();
                int i = 0;
                foreach (string entry in valueArray)
                {
                    var val = productService.GetIdText(entry.Trim(), localeService.CurrentCulture, false);
                    if (val != null)
                    {
                        // The counter also advances for dropped entries, so if the first entry has
                        // no text, e.g. "a, b" with only b resolved, the result starts with ", "
                        // before b's text.
                        if (i > 0)
                        {
                            val = ", " + val.Trim();
                        }

                        buildValue.Append(val);
                    }

                    i++;
                }

                return buildValue.ToString();
            }
            var valueFromTextId = productService.GetIdText(this.CellValue, localeService.CurrentCulture, false);
            // A single value whose lookup gives null or an empty string is shown raw.
            return string.IsNullOrEmpty(valueFromTextId) ? this.CellValue : valueFromTextId;
        }
        #endregion methods

        #region privateFields

        private readonly string _technicalCompareType;

        #endregion
    }
}
