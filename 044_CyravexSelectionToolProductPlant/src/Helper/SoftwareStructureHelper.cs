/*
 * Reads software options from the user selection model. Each lookup finds the "Software" page,
 * takes the named option group on it (Step7, Step7Safety or WinCc) and returns one child of that
 * group as a string, int or bool option. The typed getters differ only in the group and option
 * names they pass, and the string ones route through GetStringOption. Every call repeats the page
 * and group lookup, so nothing is cached between calls.
 */
namespace Cyravex.SelectionTool.Product.PlantConfigurator.Helper
{
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

    internal class SoftwareStructureHelper
    {

        #region PUBLIC FUNCTIONS



        /// <summary>
        /// Shared path for the string options: it resolves the group through GetSoftwareOptionGroup
        /// and then asks UserSelectionStructureHelper for the child named optionName inside that
        /// group.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetStringOption(IGraph model, string groupName, string optionName)
        {
            var group = GetSoftwareOptionGroup(model, groupName);
            return UserSelectionStructureHelper.GetChildString(model, group, optionName);
        }

        public static UserSelectionConfiguratorOptionalString GetDeliveryTypeOptionStep7(IGraph model)
        {
            return GetStringOption(model, "Step7", "Step7DeliveryType");
        }

        public static UserSelectionConfiguratorOptionalString GetDeliveryTypeOptionStep7Safety(IGraph model)
        {
            // Reads from the separate Step7Safety group, not from the Step7 group, so its option
            // names carry the Step7Safety prefix.
            return GetStringOption(model, "Step7Safety", "Step7SafetyDeliveryType");
        }

        public static UserSelectionConfiguratorOptionalString GetDeliveryTypeOptionWinCc(IGraph model)
        {
            return GetStringOption(model, "WinCc", "WinCcDeliveryType");
        }

        public static UserSelectionConfiguratorOptionalString GetEditionOptionStep7(IGraph model)
        {
            return GetStringOption(model, "Step7", "Step7CurrentEdition");
        }

        public static UserSelectionConfiguratorOptionalString GetEditionOptionWinCc(IGraph model)
        {
            return GetStringOption(model, "WinCc", "WinCcCurrentEdition");
        }

        /// <summary>
        /// GetStringOption returns only string options, so the int and bool getters resolve the
        /// group themselves and call the typed child lookup directly.
        /// </summary>
        public static UserSelectionConfiguratorOptionalInt GetLicenseCountOptionStep7(IGraph model)
        {
            var group = GetSoftwareOptionGroup(model, "Step7");
            return UserSelectionStructureHelper.GetChildInt(model, group, "Step7LicenseCount");
        }

        public static UserSelectionConfiguratorOptionalInt GetLicenseCountOptionStep7Safety(IGraph model)
        {
            var group = GetSoftwareOptionGroup(model, "Step7Safety");
            return UserSelectionStructureHelper.GetChildInt(model, group, "Step7SafetyLicenseCount");
        }

        public static UserSelectionConfiguratorOptionalInt GetLicenseCountOptionWinCc(IGraph model)
        {
            var group = GetSoftwareOptionGroup(model, "WinCc");
            return UserSelectionStructureHelper.GetChildInt(model, group, "WinCcLicenseCount");
        }

        public static UserSelectionConfiguratorOptionalBool GetAlreadyInUseOptionStep7(IGraph model)
        {
            var group = GetSoftwareOptionGroup(model, "Step7");
            return UserSelectionStructureHelper.GetChildBool(model, group, "Step7AlreadyInUse");
        }

        public static UserSelectionConfiguratorOptionalBool GetAlreadyInUseOptionStep7Safety(IGraph model)
        {
            var group = GetSoftwareOptionGroup(model, "Step7Safety");
            return UserSelectionStructureHelper.GetChildBool(model, group, "Step7SafetyAlreadyInUse");
        }

        public static UserSelectionConfiguratorOptionalBool GetAlreadyInUseOptionWinCc(IGraph model)
        {
            var group = GetSoftwareOptionGroup(model, "WinCc");
            return UserSelectionStructureHelper.GetChildBool(model, group, "WinCcAlreadyInUse");
        }

        /// <summary>
        /// The engineering-system choice exists as a bool option only in the WinCc group here; no
        /// Step7 counterpart is read.
        /// </summary>
        public static UserSelectionConfiguratorOptionalBool GetSelectEngineeringSystemOptionWinCc(IGraph model)
        {
            var group = GetSoftwareOptionGroup(model, "WinCc");
            return UserSelectionStructureHelper.GetChildBool(model, group, "WinCcSelectEngineeringSystem");
        }

        public static UserSelectionConfiguratorOptionalString GetSoftwareOptionStep7(IGraph model)
        {
            return GetStringOption(
                                   model,
                                   "Step7",
                                   "Step7CurrentSoftware");
        }

        public static UserSelectionConfiguratorOptionalString GetVersionOptionStep7(IGraph model)
        {
            return GetStringOption(model, "Step7", "Step7CurrentVersion");
        }

        public static UserSelectionConfiguratorOptionalString GetVersionOptionStep7Safety(IGraph model)
        {
            return GetStringOption(model, "Step7Safety", "Step7SafetyCurrentVersion");
        }

        public static UserSelectionConfiguratorOptionalString GetSoftwareOptionWinCc(IGraph model)
        {
            return GetStringOption(
                                   model,
                                   "WinCc",
                                   "WinCcCurrentSoftware");
        }

        public static UserSelectionConfiguratorOptionalString GetVersionOptionWinCc(IGraph model)
        {
            return GetStringOption(model, "WinCc", "WinCcCurrentVersion");
        }

        /// <summary>
        /// The child is cast directly, so a child of another type under groupName throws
        /// InvalidCastException, while a null child passes through as null.
        /// </summary>
        public static UserSelectionConfiguratorComposition GetSoftwareOptionGroup(IGraph model, string groupName)
        {
            var page = UserSelectionStructureHelper.GetPage(model, "Software");
            return (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetChild(model, page, groupName);
        }

        #endregion

    }
}
