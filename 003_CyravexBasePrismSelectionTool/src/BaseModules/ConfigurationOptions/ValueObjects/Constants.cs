/*
 * Text ids that the view models pass to the text provider to fetch their label and description
 * texts.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.ValueObjects
{
    public class Constants
	{
		#region Public Constants

		public const string OptionTextId = "ConfigurationOptions.OptionAssignment";
		public const string DescriptionTextId = "ConfigurationOptions.Description";

		#endregion
	}
}
