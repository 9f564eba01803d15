/*
 * Holds one wizard tab entry: a label, the area object it stands for, and a selection flag that
 * notifies only when its value actually changes.
 */
using System;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.MigrationWizard.ViewModels
{
    public class MigrationPageTabViewModel : ViewModelBase
    {
        bool _isSelected;
        public MigrationPageTabViewModel(string label, object migrationArea)
        {
            Label = label;
            // The field already starts false, so this raises no notification.
            IsSelected = false;
            MigrationArea = migrationArea;
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value.Equals(_isSelected)) return;
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        public string Label { get; set; }

        public object MigrationArea { get; set; }
    }
}
