#region using

using System.Globalization;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

#endregion


namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.UI
{
    /// <summary>
    /// UI model that represents a technical compare column
    /// </summary>
    internal class DeviceTypeTechnicalCompareRowHeader
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceTypeTechnicalCompareRowHeader"/> class.
        /// </summary>
        public DeviceTypeTechnicalCompareRowHeader(string textId)
        {
            this.ComparePropertyKey = textId;
        }

        #region ctor

        /// <summary>
        /// Identifier of the attribute group
        /// </summary>
        public string ComparePropertyKey { get; private set; }
        #endregion ctor

        #region methods

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            this.ComparePropertyKey = null;
        }

        /// <summary>
        /// Returns the name of the group
        /// </summary>
        public override string ToString()
        {
            // The culture is read on each call, so a language switch shows on the next render.
            var currentCulture = ServiceLocator.Current.GetInstance<Locale.ILocaleAppComponent>().CurrentCulture;

            CultureInfo cultureInfo = currentCulture;
            var productService = ServiceLocator.Current.GetInstance<IProductService>();

            var value = productService.GetIdText(this.ComparePropertyKey, cultureInfo, false);

            // Only null falls back to the key; an empty text from the service is shown as empty.
            return value ?? this.ComparePropertyKey;
        }

        #endregion methods
    }
}
