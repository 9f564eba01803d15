#region using

using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.ValueObjects;
using Cyravex.ServiceLocation;

#endregion

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.UI
{
    /// <summary>
    /// UI model that represents a technical compare column
    /// </summary>
    internal class TechnicalCompareRowHeader
    {
        private readonly TechnicalStructureObject _technicalStructureObject;
        private readonly IProductService _productService;
        private readonly Locale.ILocaleAppComponent _localeAppComponent;

        /// <summary>
        /// Initializes a new instance of the <see cref="TechnicalCompareRowHeader"/> class.
        /// </summary>
        public TechnicalCompareRowHeader(TechnicalStructureObject technicalStructureObject, IProductService productService, Locale.ILocaleAppComponent localeAppComponent)
        {
            _technicalStructureObject = technicalStructureObject;
            _productService = productService;
            _localeAppComponent = localeAppComponent;
            // The key is read from the structure object here, so a null object throws at
            // construction even though the properties below allow for null.
            this.ComparePropertyKey = technicalStructureObject.StructureKey;
        }
        #region ctor

        /// <summary>
        /// Identifier of the attribute group
        /// </summary>
        public string ComparePropertyKey { get; private set; }

        public bool IsHeaderType
        {
            // Only structure-type entries count as headers; a null structure object counts as an
            // ordinary row.
            get { return _technicalStructureObject?.StructureType == TechnicalStructureObject.TechnicalStructureTypes.TechnicalStructure; }
        }

        public int StructureLevel
        {
            // Level 0 is used when there is no structure object; the padding converter treats it
            // as no indent.
            get { return _technicalStructureObject?.StructureIndentation ?? 0; }
        }
        #endregion ctor

        /// <summary>
        /// Returns the name of the group
        /// </summary>
        public override string ToString()
        {
            // Unlike DeviceTypeTechnicalCompareRowHeader, there is no fallback to the key if no
            // text is found.
            return _productService.GetTechnicalText(ComparePropertyKey, _localeAppComponent.CurrentCulture);
        }
    }
}
