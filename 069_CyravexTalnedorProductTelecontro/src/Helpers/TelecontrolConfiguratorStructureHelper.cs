/*
 * Maps named places in the user-selection graph to typed option and list objects for the
 * telecontrol configurator. Page-level lookups pass a page name such as "System" or
 * "NetworkComponents" and an option name to UserSelectionStructureHelper. Row-level lookups take a
 * list element and read a named child from it. Lists returned here, such as the antenna items
 * list, yield rows that are then fed back into the row-level getters, so callers walk page, list,
 * row and child in that order. No state is kept, and every call reads the graph it is given.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers
{
    public static class TelecontrolConfiguratorStructureHelper
    {
        /// <summary>
        /// Reads the "AccessoryMlfb" child of one accessory row. It is the same lookup as
        /// GetAntennaItemAntennasAccessoriesMlfbOption, and both SetAntennaAccessories methods
        /// write accessory MLFBs through it.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetAntennaAccessoryMlfbOption(
            IGraph model, UserSelectionConfiguratorListElement accessoryElement)
        {
            return UserSelectionStructureHelper.GetChildString(model, accessoryElement, "AccessoryMlfb");
        }

        public static string GetSelectedProcessor(IGraph model)
        {
            var antennaCableListOption = GetAntennaCableListOption(model);
            var processors = UserSelectionConfiguratorHelper.GetChildren(model, antennaCableListOption);

            return string.Empty;
        }

        /// <summary>
        /// Despite the Option suffix, this returns the list "AntennaCableProcessor" on the "System"
        /// page, not a single value.
        /// </summary>
        public static UserSelectionConfiguratorList GetAntennaCableListOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetListOnPage(
                model,
                "System",
                "AntennaCableProcessor");
        }

        public static UserSelectionConfiguratorList GetNetworkComponentAntennaItemsList(IGraph model)
        {
            return UserSelectionStructureHelper.GetListOnPage(
                model,
                "NetworkComponents",
                "NetworkComponentAntennaItems");
        }

        /// <summary>
        /// Reads the integer child "AntennaFactor" of an antenna row, wrapped as an optional value.
        /// </summary>
        public static UserSelectionConfiguratorOptionalInt GetAntennaItemAntennasFactorOption(
            IGraph actualModel, UserSelectionConfiguratorListElement antennaOptionRow)
        {
            return UserSelectionStructureHelper.GetChildInt(actualModel, antennaOptionRow, "AntennaFactor");
        }

        public static UserSelectionConfiguratorOptionalString GetAntennaItemAntennasMlfbOption(
            IGraph actualModel, UserSelectionConfiguratorListElement antennaOptionRow)
        {
            return UserSelectionStructureHelper.GetChildString(actualModel, antennaOptionRow, "AntennaMlfb");
        }

        /// <summary>
        /// Returns the child list "Accessories" of an antenna row; its rows are the ones rebuilt by
        /// the SetAntennaAccessories methods.
        /// </summary>
        public static UserSelectionConfiguratorList GetAntennaItemAntennasAccessoriesList(
            IGraph model, UserSelectionConfiguratorListElement antennaOptionRow)
        {
            return UserSelectionStructureHelper.GetChildList(model, antennaOptionRow, "Accessories");
        }

        public static UserSelectionConfiguratorOptionalString GetAntennaItemAntennasAccessoriesMlfbOption(
            IGraph model, UserSelectionConfiguratorListElement accessoriesRow)
        {
            return UserSelectionStructureHelper.GetChildString(model, accessoriesRow, "AccessoryMlfb");
        }

        /// <summary>
        /// Returns the child list "Antennas" of an antenna item row, the same name that
        /// AntennaItemViewModelBase binds its Antennas property to.
        /// </summary>
        public static UserSelectionConfiguratorList GetAntennaItemAntennasList(
            IGraph model, UserSelectionConfiguratorListElement antennaItemRow)
        {
            return UserSelectionStructureHelper.GetChildList(model, antennaItemRow, "Antennas");
        }

        /// <summary>
        /// A generic string-child lookup in which the caller supplies the option name;
        /// AntennaItemViewModelBase passes "Component" to read which component the row holds.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetAntennaItemOption(
            IGraph model, UserSelectionConfiguratorListElement articleRow, string componentOption)
        {
            return UserSelectionStructureHelper.GetChildString(model, articleRow, componentOption);
        }

        public static UserSelectionConfiguratorOptionalBool GetAntennaItemAntennasVisibilityOption(
            IGraph model, UserSelectionConfiguratorListElement articleRow)
        {
            return UserSelectionStructureHelper.GetChildBool(model, articleRow, "AntennasVisibility");
        }

        public static UserSelectionConfiguratorOptionalString GetControllerOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "System", "Controller");
        }

        public static UserSelectionConfiguratorOptionalString GetNetworkComponentOption(IGraph model, string networkComponent)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "NetworkComponents", networkComponent);
        }

        /// <summary>
        /// The networkType argument is used as the option name on the "System" page, not as a value
        /// to match.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetNetworkTypeOption(IGraph model, string networkType)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "System", networkType);
        }

        public static UserSelectionConfiguratorComposition GetPage(IGraph model, string pageName)
        {
            return UserSelectionStructureHelper.GetPage(model, pageName);
        }

        public static UserSelectionConfiguratorOptionalString GetProtocolOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "System", "Protocol");
        }

        public static UserSelectionConfiguratorOptionalBool GetRedundantOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetBoolOnPage(model, "System", "Redundant");
        }

        public static UserSelectionConfiguratorOptionalString GetTeleserviceOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "NetworkComponents", "Teleservice");
        }

        public static UserSelectionConfiguratorOptionalString GetTimOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "NetworkComponents", "Tim");
        }

        /// <summary>
        /// Collapses the optional string to a plain one, returning string.Empty when the option
        /// holds no value. For example, an unset "Protocol" option on "System" yields "" rather
        /// than a wrapper.
        /// </summary>
        public static string TryGetValueFromOption(IGraph actualModel, string pageName, string optionName)
        {
            var option = UserSelectionStructureHelper.GetStringOnPage(
                actualModel, pageName, optionName);
            if (!option.HasValue)
            {
                return string.Empty;
            }

            return option.Value;
        }
    }
}
