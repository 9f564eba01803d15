/*
 * Looks up configurator nodes by name and casts them to their expected type. GetPage takes the
 * root from UserSelectionConfiguratorHelper and finds the named page composition under it.
 * GetOptionOnPage then finds the named option under that page. Each typed wrapper, Get…OnPage for
 * page options and GetChild… for children of a given composition, applies a direct cast. A node of
 * another type throws InvalidCastException, while a null result passes through the cast as null.
 * GetChildDouble, GetChildString, GetListOnPage and GetPage can be called as extensions on IGraph;
 * the other methods must be called through the class.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Helper
{
    public static class UserSelectionStructureHelper
    {
        #region Public Methods

        public static UserSelectionConfiguratorOptionalBool GetBoolOnPage(IGraph model, string pageName, string optionName)
        {
            // The direct cast throws on a node of another type rather than returning null.
            return (UserSelectionConfiguratorOptionalBool)GetOptionOnPage(model, pageName, optionName);
        }

        public static UserSelectionConfiguratorOptionalBool GetChildBool(IGraph model, UserSelectionConfiguratorComposition parent,
                                                                         string name)
        {
            // Unlike the …OnPage variants, the caller supplies the parent composition, so this
            // also reaches options inside nested compositions.
            return (UserSelectionConfiguratorOptionalBool)UserSelectionConfiguratorHelper.GetChild(model, parent, name);
        }

        public static UserSelectionConfiguratorOptionalDouble GetChildDouble(this IGraph model, UserSelectionConfiguratorComposition parent,
                                                                             string name)
        {
            return (UserSelectionConfiguratorOptionalDouble)UserSelectionConfiguratorHelper.GetChild(model, parent, name);
        }

        public static UserSelectionConfiguratorOptionalInt GetChildInt(IGraph model, UserSelectionConfiguratorComposition parent,
                                                                       string name)
        {
            return (UserSelectionConfiguratorOptionalInt)UserSelectionConfiguratorHelper.GetChild(model, parent, name);
        }

        public static UserSelectionConfiguratorList GetChildList(IGraph model, UserSelectionConfiguratorComposition parent, string name)
        {
            // A list node is returned as is; its elements are reached through the core or the list
            // helpers.
            return (UserSelectionConfiguratorList)UserSelectionConfiguratorHelper.GetChild(model, parent, name);
        }

        public static UserSelectionConfiguratorOptionalString GetChildString(this IGraph model, UserSelectionConfiguratorComposition parent,
                                                                             string name)
        {
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, parent, name);
        }

        public static UserSelectionConfiguratorComposition GetComposition(IGraph model, UserSelectionConfiguratorComposition parent,
                                                                          string name)
        {
            // Chaining GetComposition calls walks down more than one level before a typed GetChild
            // call.
            return (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetChild(model, parent, name);
        }

        public static UserSelectionConfiguratorOptionalDouble GetDoubleOnPage(IGraph model, string pageName, string optionName)
        {
            return (UserSelectionConfiguratorOptionalDouble)GetOptionOnPage(model, pageName, optionName);
        }

        public static UserSelectionConfiguratorOptionalInt GetIntOnPage(IGraph model, string pageName, string optionName)
        {
            return (UserSelectionConfiguratorOptionalInt)GetOptionOnPage(model, pageName, optionName);
        }

        public static UserSelectionConfiguratorList GetListOnPage(this IGraph model, string pageName, string optionName)
        {
            return (UserSelectionConfiguratorList)GetOptionOnPage(model, pageName, optionName);
        }

        public static UserSelectionConfiguratorBusinessObject GetOptionOnPage(IGraph model, string pageName, string optionName)
        {
            // The path here is always root, then page, then option, so deeper options need
            // GetComposition with a GetChild call.
            UserSelectionConfiguratorComposition page = GetPage(model, pageName);

            return UserSelectionConfiguratorHelper.GetChild(model, page, optionName);
        }

        public static UserSelectionConfiguratorComposition GetPage(this IGraph model, string pageName)
        {
            UserSelectionConfiguratorComposition root = UserSelectionConfiguratorHelper.GetRoot(model);

            // The page is looked up as a named child of the root composition, using the same
            // GetChild call as the option lookups.
            return GetComposition(model, root, pageName);
        }

        public static UserSelectionConfiguratorOptionalString GetStringOnPage(IGraph model, string pageName, string optionName)
        {
            return (UserSelectionConfiguratorOptionalString)GetOptionOnPage(model, pageName, optionName);
        }

        #endregion Public Methods
    }
}
