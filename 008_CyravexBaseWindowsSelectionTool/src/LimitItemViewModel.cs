using System.Data;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Windows.SelectionTool
{
    /// <summary>
    /// One limit of a device in the limits view: the summary table, the detail table shown when the
    /// item is expanded, and the text id of its description.
    /// </summary>
    public class LimitItemViewModel : ViewModelBase
    {
        #region Fields

        private DataTable _detailsLimitsProperties;
        private string _description;
        private DataTable _limitProperties;
        private bool _showDetailedLimits;

        #endregion

        #region Constructor

        public LimitItemViewModel(string limitName, DataTable limitProperties, string topic)
        {
            LimitName = limitName;
            Topic = topic;
            _limitProperties = limitProperties;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Setting name of the limit, e.g. "Limits.ModuleCount"; it identifies the item.
        /// </summary>
        public string LimitName { get; private set; }

        public string Topic { get; private set; }

        public DataTable LimitProperties
        {
            get { return _limitProperties; }
            set
            {
                _limitProperties = value;
                RaisePropertyChanged(() => LimitProperties);
            }
        }

        public DataTable DetailsLimitsProperties
        {
            get { return _detailsLimitsProperties; }
            set
            {
                _detailsLimitsProperties = value;
                RaisePropertyChanged(() => DetailsLimitsProperties);
                RaisePropertyChanged(() => HasDetailsProperties);
            }
        }

        /// <summary>
        /// True when the detail table has rows to show.
        /// </summary>
        public bool HasDetailsProperties
        {
            get { return _detailsLimitsProperties != null && _detailsLimitsProperties.Rows.Count > 0; }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        public bool ShowDetailedLimits
        {
            get { return _showDetailedLimits; }
            set
            {
                _showDetailedLimits = value;
                RaisePropertyChanged(() => ShowDetailedLimits);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Collapses the item and drops its tables.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            ShowDetailedLimits = false;
            LimitProperties = null;
            DetailsLimitsProperties = null;
        }

        #endregion
    }
}
