/*
 * Stands for one selection group in the editor area and keeps a flag saying whether any option in
 * any of the group's categories has a value. The flag is computed in the constructor and computed
 * again when the shared model raises SelectionOptionValueChanged or CurrentSelectionGroupChanged.
 * Reset detaches the model handler and clears Group.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Program.DecsionGraphEditor.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.DecsionGraphEditor.ViewModel.EditorAera
{
    /// <summary>
    /// ViewModel for the Group
    /// </summary>
    public class GroupViewModel : ViewModelBase
    {
        #region fields

        /// <summary>
        /// Equals the name of the OptionsSelected property.
        /// </summary>
        public const string OptionSelectedChanged = "OptionsSelected";

        private DecisionGraphEditorModel _decisionGraphEditorModel;

        private bool _optionsSelected;

        #endregion fields

		#region ctors

        public GroupViewModel(SelectionGroup group, DecisionGraphEditorModel decisionGraphEditorModel)
		{
			_decisionGraphEditorModel = decisionGraphEditorModel;

			_decisionGraphEditorModel.PropertyChanged += OnModelPropertyChanged;

			Group = group;

			HasSelectedOptions();
	    }

		#endregion ctors

		#region properties

		/// <summary>
        /// Group id
        /// </summary>
        public string GroupId
        {
            get { return Group.SelectionTypeId; }
        }

        /// <summary>
        /// bind to the group of this view model
        /// </summary>
        public SelectionGroup Group { get; private set; }

        public bool OptionsSelected
        {
            get { return _optionsSelected; }
            set
            {
                _optionsSelected = value;
                RaisePropertyChanged(() => OptionsSelected);
            }
        }

        #endregion properties

        #region methods

        public override void Dispose()
        {
            Reset();
        }

        private void HasSelectedOptions()
        {
            // When there is no group, as after Reset, OptionsSelected is left as it was.
            if (null == Group) return;

            var categories = _decisionGraphEditorModel.DecisionGraph.GetSelectionCategories(Group);
            // Any stops at the first category that has an option with a "Value" key. With
            // categories A (no values) and B (one valued option), the result is true once B is
            // checked. It is false only when no category has such an option, which includes a
            // group with no categories.
            OptionsSelected = categories.Select(selectionCategory => _decisionGraphEditorModel.DecisionGraph.GetSelectionOptions(selectionCategory).
                                                                        Where(selectionOption => selectionOption.Properties.ContainsKey("Value"))).
                                                                        Any(selectedOptions => selectedOptions.Any());
        }

        /// <summary>
        /// called, if the selection has changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Any other property name leaves the group flag untouched.
                case "SelectionOptionValueChanged":
                case "CurrentSelectionGroupChanged":
                    HasSelectedOptions();
                    break;
            }
        }

        public override void Reset()
        {
            if (_decisionGraphEditorModel != null)
            {
                _decisionGraphEditorModel.PropertyChanged -= OnModelPropertyChanged;
            }
            // Once the handler is detached it can no longer fire, so HasSelectedOptions never runs
            // against the null model.
            _decisionGraphEditorModel = null;

            Group = null;
        }

        #endregion methods
    }
}
