using Cyravex.Base.Locale;
using Cyravex.Windows.Prism;
using Cyravex.SelectionTool.Platform.Siemens.Update;

namespace Cyravex.SelectionTool.Program.Modules.Options.ViewModels.Details
{
    /// <summary>
    /// Viewmodel representing an entry in the appliaction release history.
    /// </summary>
    internal class HistoryItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HistoryItemViewModel"/> class.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="locale">Locale access</param>
        public HistoryItemViewModel(HistoryItem item, ILocaleAppComponent locale)
        {
            // Immutable row for one release; the date is formatted once, so later culture changes
            // do not reformat it.
            Version = item.Version;
            // Short date in the app culture, for example 31.12.2020 for German or 12/31/2020 for
            // US English.
            Date = item.LiveRelease.ToString("d", locale.CurrentCulture);

            // Whitespace-only texts count as absent for HasBugfixes and HasFeatures.
            Bugs = item.Bugfixes;
            Features = item.Features;
        }

        /// <summary>
        /// Gets the bugs.
        /// </summary>
        public string Bugs { get; }

        /// <summary>
        /// Gets the release date.
        /// </summary>
        public string Date { get; }

        /// <summary>
        /// Gets the features.
        /// </summary>
        public string Features { get; }

        /// <summary>
        /// Gets a value indicating whether this instance has bugfixes.
        /// </summary>
        public bool HasBugfixes => !string.IsNullOrWhiteSpace(Bugs);

        /// <summary>
        /// Gets a value indicating whether this instance has features.
        /// </summary>
        public bool HasFeatures => !string.IsNullOrWhiteSpace(Features);

        /// <summary>
        /// Gets the application version.
        /// </summary>
        public string Version { get; }
    }
}
