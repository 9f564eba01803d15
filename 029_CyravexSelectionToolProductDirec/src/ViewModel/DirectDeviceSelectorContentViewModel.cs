using Cyravex.Base.Windows.Prism;
using Cyravex.SelectionTool.Product.DirectDeviceSelector.Model;

namespace Cyravex.SelectionTool.Product.DirectDeviceSelector.ViewModel
{
	/// <summary>
	/// View model for the content of the direct device selector.
	/// </summary>
	public class DirectDeviceSelectorContentViewModel : ModuleViewModelBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DirectDeviceSelectorContentViewModel"/> class.
		/// </summary>
		/// <param name="directDeviceSelectorModel">The DirectDeviceSelectorModel</param>
		/// <param name="moduleNameId">The module name id.</param>
		public DirectDeviceSelectorContentViewModel(DirectDeviceSelectorModel directDeviceSelectorModel, string moduleNameId)
			: base(moduleNameId)
		{
			Model = directDeviceSelectorModel;
			// Both child view models share this model, so a selection in the tree is what the
			// details pane reads.
			DdSelectorDetailsViewModel = new DirectDeviceSelectorDetailsViewModel(Model);
			DdSelectorTreeViewModel = new DirectDeviceSelectorTreeViewModel(Model);
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		///  Gets the direct device selector details view model.
		/// </summary>
		/// <value>The direct device selector details view model.</value>
		public DirectDeviceSelectorDetailsViewModel DdSelectorDetailsViewModel { get; }

		/// <summary>
		/// Gets the direct device selector tree view model.
		/// </summary>
		/// <value>The direct device selector tree view model.</value>
		public DirectDeviceSelectorTreeViewModel DdSelectorTreeViewModel { get; }

		/// <summary>
		/// Gets the model.
		/// </summary>
		/// <value>The model.</value>
		public DirectDeviceSelectorModel Model { get; }

		/// <summary>
		/// Resets this instance.
		/// </summary>
		public override void Reset()
		{
			// Reset only disposes the child view models; the model itself is left for its owner.
			DdSelectorDetailsViewModel.Dispose();
			DdSelectorTreeViewModel.Dispose();
		}

		#endregion Properties
	}
}
