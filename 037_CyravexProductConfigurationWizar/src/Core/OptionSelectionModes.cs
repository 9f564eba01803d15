/*
 * Lists the string codes for option selection modes and short option types. OptionViewModel
 * compares its selection mode with the literal "SingleCount", and TechnicalCompareWrapperViewModel
 * compares an option's type with OptionShortTypes.Article.
 */
namespace Cyravex.Product.ConfigurationWizard.Core
{
	public struct OptionSelectionModes
	{
		public const string Single = "Single";
		public const string Multi = "Multi";

		public const string SingleCount = "SingleCount";
		public const string MultiCount = "MultiCount";
	}

	public struct OptionShortTypes
	{
		#region fields

		public const string Boolean = "Boolean";
		public const string Text = "Text";
		public const string Number = "Number";
		public const string List = "List";
		public const string Article = "Article";
		public const string Header = "Header";
		public const string Information = "Information";
		public const string Graphic = "Graphic";

		#endregion
	}
}
