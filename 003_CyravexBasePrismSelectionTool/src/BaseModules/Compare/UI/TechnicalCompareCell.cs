#region using

using System;
using System.Text;
using System.Text.RegularExpressions;

#endregion

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.UI
{
    /// <summary>
    /// UI model that represents a technical compare row in relation to a specific column
    /// </summary>
    internal class TechnicalCompareCell : IDisposable
    {
        #region nested types

        /// <summary>
        /// These values mirror the string constants of DeviceTypeTechnicalCompareCell, but this
        /// cell does no text lookup.
        /// </summary>
        public enum TechnicalCompareTypes
        {
            DefaultType,
            MlfbType,
            PriceType
        }

        #endregion // nested types

        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="TechnicalCompareCell"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="unit">The unit.</param>
        /// <param name="technicalCompareType"></param>
        public TechnicalCompareCell(string value, string unit, TechnicalCompareTypes technicalCompareType = TechnicalCompareTypes.DefaultType)
        {
            _technicalCompareType = technicalCompareType;
            this.CellValue = value;
            _unit = unit;
            // The display text is computed once here; later changes to CellValue do not update
            // CompareValue.
            GetLanguageSpecificText();
        }
        #endregion // constructor

        #region Decorator

        /// <summary>
        /// Raw value of the cell
        /// </summary>
        /// <value>
        /// The cell value.
        /// </value>
        public string CellValue { get; set; }
        #endregion // ctor

        #region Properties

        /// <summary>
        /// Compare value
        /// </summary>
        public string CompareValue
        {
            // The unit is always appended after a space, so an empty value still gives " unit",
            // and a null unit leaves a trailing space.
            get { return _languageSpecificText + " " + _unit; }
        }
        #endregion // Properties
        #region methods

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Dispose()
        {
            _unit = null;
            _languageSpecificText = null;
            // The field is nullable only so it can be cleared here; after Dispose no branch
            // matches it.
            _technicalCompareType = null;
            CellValue = null;
        }

        private string _languageSpecificText;

        private void GetLanguageSpecificText()
        {
            if (string.IsNullOrEmpty(CellValue))
            {
                _languageSpecificText = string.Empty;
                return;
            }

            // Prices and order numbers are kept verbatim, including their commas.
            if (_technicalCompareType == TechnicalCompareTypes.PriceType ||
                           _technicalCompareType == TechnicalCompareTypes.MlfbType)
            {
                _languageSpecificText = this.CellValue;
                return;
            }

            // Entries are only trimmed and rejoined with ", ", e.g. "a ,b" becomes "a, b"; empty
            // entries stay, so "a,,b" becomes "a, , b".
            if (this.CellValue.Contains(","))
            {
                var valueArray = Regex.Split(this.CellValue, ",");
                var buildValue = new StringBuilder();
                int i = 0;
                foreach (string entry in valueArray)
                {
                    var val = entry.Trim();
                    if (i > 0)
                    {
                        val = ", " + val.Trim();
                    }

                    buildValue.Append(val);

                    i++;
                }

                _languageSpecificText = buildValue.ToString();
                return;
            }

         
            _languageSpecificText = this.CellValue;
        }
        /// <summary>
        /// Gets a string that represents both the cellname and the cell value
        /// </summary>
	    public override string ToString()
        {
            return this.CompareValue;
        }
        #endregion methods

        #region PrivateFields

        private string _unit;

        private TechnicalCompareTypes? _technicalCompareType;

        #endregion
    }
}
