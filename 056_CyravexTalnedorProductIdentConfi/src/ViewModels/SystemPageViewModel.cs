/*
 * Exposes the options of the code-reader system page as bindable properties, each tagged with an
 * attribute that names an option key in the user-selection engine. The constructor only forwards
 * the engine core, the page it returns for "SystemPage", the "CodeReaderConfigurator" name and an
 * icon resource path to IdentPageViewModel. The class holds no logic of its own: every property is
 * a plain auto-property with a public setter, and none is assigned here, so each stays null until
 * something sets it. The attribute type picks the kind of option (double, text, yes/no, integer or
 * article list) and goes with the property's view-model type.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;

// ReSharper disable InconsistentNaming
// ReSharper disable ObsoleteAttributeUsage

namespace Cyravex.Talnedor.Product.IdentConfigurator.ViewModels
{
    public class SystemPageViewModel : IdentPageViewModel
    {
        /// <summary>
        /// core.GetPage is evaluated before the base constructor runs, so a null core throws a
        /// NullReferenceException here.
        /// </summary>
        public SystemPageViewModel(IUserSelectionConfiguratorCore core)
            : base(core, core.GetPage("SystemPage"), "CodeReaderConfigurator", "/Tst.Product.IdentConfigurator;component/Views/Icons/")
        {
        }

        [UserSelectionDoubleOption("BarcodeLineSize")]
        public DoubleOptionViewModel BarcodeLineSizeOption
        {
            get;
            set;
        }

        [UserSelectionDoubleOption("CodePointSizeDmc")]
        public DoubleOptionViewModel CodePointSizeDmcOption
        {
            get;
            set;
        }

        [UserSelectionDoubleOption("CodePointSizeVerification")]
        public DoubleOptionViewModel CodePointSizeVerificationOption
        {
            get;
            set;
        }

        /// <summary>
        /// The four CodeQuality text options all use the OneLine display type, unlike
        /// MobileCodeReaderMlfb (Detail) and StationaryOrMobile (Auto), so they differ from each
        /// other only in their key.
        /// </summary>
        [UserSelectionTextOption("CodeQualityBarcode", OptionStringDisplayTypes.OneLine)]
        public TextOptionViewModel CodeQualityBarcodeOption
        {
            get;
            set;
        }

        [UserSelectionTextOption("CodeQualityDmc", OptionStringDisplayTypes.OneLine)]
        public TextOptionViewModel CodeQualityDmcOption
        {
            get;
            set;
        }

        [UserSelectionTextOption("CodeQualityText", OptionStringDisplayTypes.OneLine)]
        public TextOptionViewModel CodeQualityTextOption
        {
            get;
            set;
        }

        [UserSelectionTextOption("CodeQualityVerification", OptionStringDisplayTypes.OneLine)]
        public TextOptionViewModel CodeQualityVerificationOption
        {
            get;
            set;
        }

        [UserSelectionBoolOption("IdentifyBarcode")]
        public YesNoOptionViewModel IdentifyBarcodeOption
        {
            get;
            set;
        }

        [UserSelectionBoolOption("IdentifyCode")]
        public YesNoOptionViewModel IdentifyCodeOption
        {
            get;
            set;
        }

        [UserSelectionBoolOption("IdentifyDmc")]
        public YesNoOptionViewModel IdentifyDmcOption
        {
            get;
            set;
        }

        [UserSelectionBoolOption("IdentifyPattern")]
        public YesNoOptionViewModel IdentifyPatternOption
        {
            get;
            set;
        }

        [UserSelectionBoolOption("IdentifyText")]
        public YesNoOptionViewModel IdentifyTextOption
        {
            get;
            set;
        }

        [UserSelectionDoubleOption("MinStructureSizePatternMatching")]
        public DoubleOptionViewModel MinStructureSizePatternMatchingOption
        {
            get;
            set;
        }

        /// <summary>
        /// The key "MobileCodeReaderCount" and the property name differ, and the same holds for the
        /// Mlfb option below, so search by key rather than by property name.
        /// </summary>
        [UserSelectionIntegerOption("MobileCodeReaderCount")]
        public NumberOptionViewModel MobileReaderCountOption
        {
            get;
            set;
        }

        [UserSelectionTextOption("MobileCodeReaderMlfb", OptionStringDisplayTypes.Detail)]
        public TextOptionViewModel MobileReaderMlfbOption
        {
            get;
            set;
        }

        /// <summary>
        /// The three software list properties use the IdentArticleListOption attribute rather than
        /// a UserSelection one, take an article-list view model, and each key ends in Rows.
        /// </summary>
        [IdentArticleListOption("SoftwarePatternRows")]
        public ArticleListViewModel SoftwarePatternList
        {
            get;
            set;
        }

        [IdentArticleListOption("SoftwareTextRows")]
        public ArticleListViewModel SoftwareTextList
        {
            get;
            set;
        }

        [IdentArticleListOption("SoftwareVerificationRows")]
        public ArticleListViewModel SoftwareVerificationList
        {
            get;
            set;
        }

        [UserSelectionBoolOption("SpecialText")]
        public YesNoOptionViewModel SpecialTextOption
        {
            get;
            set;
        }

        [UserSelectionTextOption("StationaryOrMobile", OptionStringDisplayTypes.Auto)]
        public TextOptionViewModel StationaryOrMobileOption
        {
            get;
            set;
        }

        /// <summary>
        /// TextSize is the only integer option here given an explicit NumberOptionDisplayTypes
        /// value, None; MobileCodeReaderCount passes none.
        /// </summary>
        [UserSelectionIntegerOption("TextSize", NumberOptionDisplayTypes.None)]
        public NumberOptionViewModel TextSizeOption
        {
            get;
            set;
        }
    }
}
