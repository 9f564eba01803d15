/*
 * Central string keys and enums for the modern catalog. Nested structs group the property keys of
 * configuration wizard items by general, group and option scope, and also hold the option
 * selection modes and short option types. The structs contain only const members and carry no
 * instance data. The two enums list the catalog edit modes and the navigation bar variants.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern
{
  public static class CatalogConstants
  {
    #region Nested Types
    public struct ConfigurationWizardConstants
    {
      #region Nested Types
      public struct GeneralProperties
      {
        #region Nested Types
        public struct Keys
        {
          #region Public Fields
          public const string Active = "Active";
          public const string BackgroundColor = "BackgroundColor";
          public const string IsHidden = "IsHidden";
          public const string Selected = "Selected";
          public const string Status = "Status";
          /// <summary>
          /// Its value is lowercase and differs from its member name, unlike the other keys in this
          /// struct.
          /// </summary>
          public const string StatusIncomplete = "incomplete";
          public const string Visible = "Visible";
          #endregion Public Fields
        }
        #endregion Nested Types
      }


      public struct GroupProperties
      {
        #region Nested Types
        public struct Keys
        {
          #region Public Fields
          public const string IsSubGroup = "IsSubGroup";
          public const string ProductType = "ProductType";
          #endregion Public Fields
        }
        #endregion Nested Types
      }


      public struct OptionProperties
      {
        #region Nested Types
        public struct Keys
        {
          #region Public Fields
          public const string AllowEmptyItem = "AllowEmptyItem";
          public const string DefaultValue = "DefaultValue";
          public const string GraphicContent = "GraphicContent";
          public const string IconType = "IconType";
          public const string MaxValue = "MaxValue";
          public const string MinValue = "MinValue";
          public const string OptionType = "OptionType";
          public const string ProductFamily = "ProductFamily";
          public const string Required = "Required";
          public const string SelectionMode = "SelectionMode";
          public const string StepSize = "StepSize";
          public const string TextId = "TextId";
          public const string Value = "Value";
          public const string X1 = "X1";
          public const string X2 = "X2";
          public const string Y1 = "Y1";
          public const string Y2 = "Y2";
          #endregion Public Fields
        }
        #endregion Nested Types
      }


      /// <summary>
      /// These are string constants rather than an enum, and each value equals its member name, so
      /// they compare directly with string property values.
      /// </summary>
      public struct OptionSelectionModes
      {
        #region Public Fields
        public const string Multi = "Multi";
        public const string MultiCount = "MultiCount";
        public const string Single = "Single";
        public const string SingleCount = "SingleCount";
        #endregion Public Fields
      }


      public struct OptionShortTypes
      {
        #region Public Fields
        public const string Article = "Article";
        public const string Boolean = "Boolean";
        public const string Graphic = "Graphic";
        public const string Header = "Header";
        public const string Information = "Information";
        public const string List = "List";
        public const string Number = "Number";
        public const string Text = "Text";
        #endregion Public Fields
      }
      #endregion Nested Types
    }



    /// <summary>
    /// The members have no explicit values and are numbered from 0 in order, so None is 0 and
    /// EditArticle is 10. Inserting a member shifts the numbers of all members after it, and
    /// default(EditModes) is None.
    /// </summary>
    public enum EditModes
    {
      #region Public Fields
      None,
      CatalogItem,
      Accessories,
      Add,
      ChangeMLFB,
      Default,
      CatalogItemPreSelected,
      DragDrop,
      ShowCountInputField,
      NewArticle,
      EditArticle
      #endregion Public Fields
    }


    /// <summary>
    /// The members are numbered 0 to 7 in order, from Tabs to OnlySubFolders, so
    /// default(NavigationBars) is Tabs.
    /// </summary>
    public enum NavigationBars
    {
      #region Public Fields
      Tabs,
      Full,
      BreadCrumb,
      Standard,
      HomeButton,
      ExtendedGraphic,
      WithoutSearchBar,
      OnlySubFolders
      #endregion Public Fields
    }
    #endregion Nested Types
  }
}
