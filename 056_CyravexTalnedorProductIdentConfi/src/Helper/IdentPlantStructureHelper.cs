/*
 * Gives access to the identification type string option on the start page of a user selection
 * model by delegating to the shared structure helper.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.Helper
{
	using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
	using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

	internal static class IdentPlantStructureHelper
	{
		/* Get the Option string "IdentificationType". */
		public static UserSelectionConfiguratorOptionalString GetIdentificationTypeOption(Graph.IGraph model)
		{
			return UserSelectionStructureHelper.GetStringOnPage(model, "StartPage", "IdentificationType");
		}
	}
}
