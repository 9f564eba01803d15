/*
 * Node of the migration selection tree: checking or unchecking a node sets every descendant the
 * same way, and unchecking also clears the parent.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.MigrationWizard.ViewModels
{
	public class MigrationTreeViewItemViewModel : ViewModelBase, IMigrationTreeViewItem
	{
		private bool _isChecked;

		public MigrationTreeViewItemViewModel()
		{
			Children = new List<IMigrationTreeViewItem>();
		}

		public List<IMigrationTreeViewItem> Children { get; set; }

		public IMigrationTreeViewItem Parent { get; set; }

		public string DeviceTypeName { get; set; }

		public string Id { get; set; }

		public bool IsChecked
		{
			get { return _isChecked; }
			set
			{
				if (_isChecked.Equals(value))
				{
					return;
				}

				_isChecked = value;

				foreach (IMigrationTreeViewItem child in Children)
				{
					child.IsChecked = _isChecked;
				}

				// Unchecking bubbles up only one level. CheckWithoutEventBubbling sets the
				// parent's field directly, so its other children and its own parent stay as they
				// are. The cast requires Parent to be this class.
				if (!_isChecked && Parent != null)
				{
					((MigrationTreeViewItemViewModel) Parent).CheckWithoutEventBubbling(_isChecked);
				}
				
				RaisePropertyChanged(() => IsChecked);
			}
		}

		public void CheckWithoutEventBubbling(bool isChecked)
		{
			_isChecked = isChecked;
			RaisePropertyChanged(() => IsChecked);
		}

		public bool IsDevice { get; set; }

		/// <summary>
		/// Nodes start expanded.
		/// </summary>
		public bool IsExpanded { get; set; } = true;

		public string Name { get; set; }
	}
}
