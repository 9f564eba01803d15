/*
 * Lets a configurator property be marked as a foreign article list option. When the user selection
 * engine asks the attribute for its option, it builds a foreign article list view model for the
 * given core and parent composition.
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
	internal class ForeignArticleListOptionAttribute : UserSelectionOptionAttribute
	{
		/// <summary>
		/// The same name goes to the base attribute and into ForeignArticleOptionName, so
		/// CreateOption can hand it on.
		/// </summary>
		public ForeignArticleListOptionAttribute(string foreignArticleOptionName)
			: base(foreignArticleOptionName)
		{
			ForeignArticleOptionName = foreignArticleOptionName;
		}

		public string ForeignArticleOptionName { get; set; }

		public override CompositionViewModel CreateOption(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition parent)
		{
			// The parent composition itself is passed in; no child is looked up by name.
			return new ForeignArticleListViewModel(core, parent, ForeignArticleOptionName);
		}
	}
}
