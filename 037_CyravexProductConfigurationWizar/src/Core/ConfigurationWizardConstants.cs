/*
 * Groups the string keys under which the wizard reads properties of business objects, plus the
 * enum that names the additional-information panel to open or close. The nested structs hold only
 * constants, so they act as named scopes and carry no state. DescriptionViewModel reads UrlText
 * and InfoUrl, and OptionViewModel reads keys such as Required, Value, AllowEmptyItem and
 * ShowTechnicalCompare. Both view models pass AdditionalInfoTypes values to
 * ConfigurationWizardHelper's open and close calls.
 */
namespace Cyravex.Product.ConfigurationWizard.Core
{
	public struct ConfigurationWizardConstants
	{
		/// <summary>
		/// The members start at 1, so default(AdditionalInfoTypes), which is 0, matches neither of
		/// them.
		/// </summary>
		public enum AdditionalInfoTypes
		{
			OptionDescription = 1,

			TechnicalCompare = 2
		}

		public struct ArticleProperties
		{
			#region public properties...

			public struct Keys
			{
				#region fields

				public const string DefinedInProductFamily = "DefinedInProductFamily";

				public const string Delivery = "Delivery";

				public const string Type = "Type";
				public const string TextId = "TextId";

				/// <summary>
				/// The same string also appears as OptionProperties.Keys.ShowTechnicalCompare, and
				/// that copy is the one OptionViewModel reads.
				/// </summary>
				public const string ShowTechnicalCompare = "ShowTechnicalCompare";

				#endregion
			}

			#endregion
		}

		public struct GeneralProperties
		{
			#region public properties...

			public struct Keys
			{
				#region fields

				public const string Active = "Active";
				public const string Id = "Id";
				public const string Name = "Name";
				public const string Visible = "Visible";
				public const string Selected = "Selected";
				public const string IsHidden = "IsHidden";
				public const string Text = "Text";
				public const string Description = "Description";
				public const string Status = "Status";
				/// <summary>
				/// StatusIncomplete and StatusUndefined hold lower-case strings, unlike the keys
				/// around them, whose values equal their own names.
				/// </summary>
				public const string StatusIncomplete = "incomplete";
				public const string StatusUndefined = "undefined";
				public const string BackgroundColor = "BackgroundColor";
				#endregion
			}

			#endregion
		}

		public struct GroupProperties
		{
			#region public properties...

			public struct Keys
			{
				#region fields

				public const string IsSubGroup = "IsSubGroup";
				public const string ProductType = "ProductType";
				public const string IsAssistentType = "IsAssistentType";
				#endregion
			}
			#endregion
		}

		public struct OptionProperties 
		{
			#region public properties...

			public struct Keys
			{
				#region fields

				public const string AllowEmptyItem = "AllowEmptyItem";
				public const string GraphicContent = "GraphicContent";
				public const string GraphicPath = "GraphicPath";
				public const string IconType = "IconType";
				public const string InfoUrl = "InfoUrl";
				public const string UrlText = "UrlText";

				public const string IsSubGroup = "IsSubGroup";

				/// <summary>
				/// OptionViewModel also reads MaxValue, MinValue and StepSize through literal
				/// strings, so changing these values here would not change those reads.
				/// </summary>
				public const string MaxValue = "MaxValue";
				public const string MinValue = "MinValue";

				public const string ShowTechnicalCompare = "ShowTechnicalCompare";
				public const string SelectionMode = "SelectionMode";

				public const string StepSize = "StepSize";
				public const string Value = "Value";

				public const string X1 = "X1";
				public const string X2 = "X2";
				public const string Y1 = "Y1";
				public const string Y2 = "Y2";

				public const string Required = "Required";

				#endregion
			}

			#endregion
		}

		public struct ProductDefinitionProperties
		{
			#region public properties...

			public struct Keys
			{
				#region fields

				public const string SelectionType = "SelectionType";

				#endregion
			}

			#endregion
		}
	}
}
