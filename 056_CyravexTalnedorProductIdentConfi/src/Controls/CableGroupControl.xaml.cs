/*
 * A WPF user control's code-behind that registers four dependency properties: header text, header
 * description, header image name and a cable group view model. Its XAML can bind to them, and each
 * CLR property only wraps GetValue and SetValue on its registered field. All four default to null.
 */
using System.Windows;
using System.Windows.Controls;
using Cyravex.Talnedor.Product.IdentConfigurator.ViewModels;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Controls
{
	/// <summary>
	/// Interaktionslogik für CableGroupControl.xaml
	/// </summary>
	public partial class CableGroupControl
	{
		/// <summary>
		/// InitializeComponent loads the XAML markup, so the control's visual tree exists only
		/// after the constructor has run.
		/// </summary>
		public CableGroupControl()
		{
			InitializeComponent();
		}

		public static readonly DependencyProperty HeaderTextProperty = DependencyProperty.Register(
			"HeaderText", typeof(string), typeof(CableGroupControl), new PropertyMetadata(null));

		public static readonly DependencyProperty HeaderDescriptionProperty = DependencyProperty.Register(
			"HeaderDescription", typeof(string), typeof(CableGroupControl), new PropertyMetadata(null));

		public static readonly DependencyProperty CableGroupProperty = DependencyProperty.Register(
			"CableGroup", typeof(CableGroupViewModel), typeof(CableGroupControl), new PropertyMetadata(null));

		public static readonly DependencyProperty HeaderImageNameProperty = DependencyProperty.Register(
			"HeaderImageName", typeof(string), typeof(CableGroupControl), new PropertyMetadata(null));

		public string HeaderDescription
		{
			get { return (string)GetValue(HeaderDescriptionProperty); }
			set { SetValue(HeaderDescriptionProperty, value); }
		}

		public string HeaderImageName
		{
			get { return (string)GetValue(HeaderImageNameProperty); }
			set { SetValue(HeaderImageNameProperty, value); }
		}

		public string HeaderText
		{
			get { return (string)GetValue(HeaderTextProperty); }
			set { SetValue(HeaderTextProperty, value); }
		}

		/// <summary>
		/// The wrapper is internal while CableGroupProperty stays public, so XAML bindings, which
		/// go through the dependency property, still work while direct code access is limited to
		/// this assembly.
		/// </summary>
		internal CableGroupViewModel CableGroup
		{
			get { return (CableGroupViewModel)GetValue(CableGroupProperty); }
			set { SetValue(CableGroupProperty, value); }
		}
	}
}
