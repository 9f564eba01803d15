using System;
using System.Text.RegularExpressions;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core.ValueObjects
{
    /// <summary>
    /// One software entry of the selector; remembers its initial selection so a change can be told
    /// apart from the starting state.
    /// </summary>
    public abstract class BaseItem
    {
        private bool _initialSelection;
        private bool _isEnabled;
        private bool _isSelected;

        protected BaseItem(string deviceType)
        {
            DeviceType = deviceType;
        }

        public string DeviceType { get; }

        public bool HasChanges => IsSelected != _initialSelection;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled == value)
                {
                    return;
                }
                _isEnabled = value;
                IsEnabledChanged?.Invoke();
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                {
                    return;
                }
                _isSelected = value;
                IsSelectedChanged?.Invoke();
            }
        }

        public string Message { get; set; }

        public abstract string Name { get; }

        /// <summary>
        /// Versions of one product form a group, e.g. "WinCCV73" and "WinCCV14" both give "WinCC".
        /// </summary>
        public string SoftwareGroup => Regex.Replace(DeviceType ?? string.Empty, @"V\d+$", string.Empty);

        public void SetInitialSelection(bool isSelected)
        {
            _initialSelection = isSelected;
            IsSelected = isSelected;
        }

        public event Action IsEnabledChanged;

        public event Action IsSelectedChanged;
    }
}
