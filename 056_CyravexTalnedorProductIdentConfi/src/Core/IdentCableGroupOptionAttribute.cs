/*
 * Marks a configurator property as a cable group option. When asked for its option, the attribute
 * asks the core for the child composition named CableGroupName under the parent and wraps that
 * child in a cable group view model.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.Core
{
	using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
	using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
	using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
	using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
	using Cyravex.Talnedor.Product.IdentConfigurator.ViewModels;
	using System;

	[AttributeUsage(AttributeTargets.Property)]
	internal class IdentCableGroupOptionAttribute : UserSelectionOptionAttribute
	{
		public IdentCableGroupOptionAttribute(string cableGroupName)
			: base(cableGroupName)
		{
			CableGroupName = cableGroupName;
		}

		public string CableGroupName { get; set; }

		public override CompositionViewModel CreateOption(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition parent)
		{
			// The direct cast throws InvalidCastException if the child found is of another
			// composition type.
			return new CableGroupViewModel(core, (UserSelectionConfiguratorComposition)core.GetCompositionChild(parent, CableGroupName));
		}
	}
}
