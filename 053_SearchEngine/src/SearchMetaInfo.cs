namespace SearchEngine
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Controls;
    using Cyravex.Text;

    /// <summary>
    /// SearchMetaInfo provides information for a searchViewModel
    /// </summary>
    public class SearchMetaInfo<T>
    {
        #region C'tor

        /// <summary>
        /// SearchType is fixed here; it has no public setter, so a presenter cannot change it
        /// later.
        /// </summary>
        public SearchMetaInfo( SearchTypes searchType, CharacterCasing characterCasing )
        {
            SearchType = searchType;
            CharacterCasing = characterCasing;
        }

        #endregion

        #region Properties: Public

        /// <summary>
        /// Not read by the view models shown; kept for hosts that compare search text themselves.
        /// </summary>
        public bool CaseSensitive { get; set; }

        /// <summary>
        /// Forwarded by StringSearchViewModel so the text box can force upper or lower case while
        /// typing.
        /// </summary>
        public CharacterCasing CharacterCasing { get; set; }

        /// <summary>
        /// List of all possible IpcFamilyType filter strings that can be applied to the SearchViewModel results
        /// </summary>
        public IEnumerable<string> IpcFamilyTypes { get; set; }

        /// <summary>
        /// When set and not empty, this text is used as the watermark as it stands and
        /// WatermarkTextId is ignored.
        /// </summary>
        public string LocalizedWatermarkText { get; set; }

        /// <summary>
        /// List of all possible PriceGroup filter strings that can be applied to the SearchViewModel results
        /// </summary>
        public IEnumerable<string> PriceGroups { get; set; }

        /// <summary>
        /// Undefine stops SearchObjectChanged from being raised, even when PublishSearchChanged is
        /// true.
        /// </summary>
        public SearchTypes SearchType
        {
            get; private set;
        }

        /// <summary>
        /// Decides whether to show the filter panel or not.
        /// </summary>
        public bool ShowIpcFilterPopUp { get; set; }

        /// <summary>
        /// Decides whether to show the hint popup that searches should also be available within mlfb table.
        /// </summary>
        public bool ShowMlfbFoundPopUp { get; set; }

        /// <summary>
        /// ITextProvider to retrieve localized strings
        /// </summary>
        public ITextProvider<string> TextProvider { get; set; }

        /// <summary>
        /// Passed to TextProvider as a text id, not shown directly.
        /// </summary>
        public string ToolTipText { get; set; }

        /// <summary>
        /// Id of watermark text that is shown in search box
        /// </summary>
        public string WatermarkTextId { get; set; }

        #endregion

        #region Fields: Public

        /// <summary>
        /// Callback method which is called when Filter Input has change with new filter value.
        /// </summary>
        public Action<string> OnIpcFamilyTypeFilterChanged;

        /// <summary>
        /// Callback method  which is called when Filter Input has change with new filter value.
        /// </summary>
        public Action<string> OnPriceGroupFilterChanged;

        /// <summary>
        /// Callback method which is called to open the hint popup for a found mlfb.
        /// </summary>
        public Action<string> OpenMlfbFoundPopUp;

        /// <summary>
        /// Called with the found value when the user confirms navigation; if null, the navigate
        /// command does nothing.
        /// </summary>
        public Action<string> StartNavigation;

        #endregion
    }
}
