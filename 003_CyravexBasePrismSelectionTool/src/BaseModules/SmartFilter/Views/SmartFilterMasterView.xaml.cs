/*
 * Code-behind for a popup view built on PopupControl. Its layout comes from the paired XAML
 * markup.
 */
using Cyravex.Windows.Controls.Popup;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SmartFilter.Views {
	public partial class SmartFilterMasterView : PopupControl {
		public SmartFilterMasterView() {
			// Builds the elements declared in the XAML. Named element fields stay null until this
			// call runs.
			InitializeComponent();
		}
	}
}
