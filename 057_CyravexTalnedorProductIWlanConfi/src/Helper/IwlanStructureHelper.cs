namespace Cyravex.Talnedor.Product.IWlanConfigurator.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Collections;
    using Graph;
    using Model;
    using Text;
    using Talnedor.Base.UserSelection.Engine.Core;
    using Talnedor.Base.UserSelection.Engine.Helper;
    using Talnedor.Base.UserSelection.Engine.Model;

    /// <summary>
    ///     A helper to easy access the IwlanScheme model with pre defined methods.
    /// </summary>
    public static class IwlanStructureHelper
    {
        /// <summary>
        /// Fills only the trailing elements of the list, on the assumption that the caller has just
        /// appended exactly one element per accessory. The elements that were already there keep
        /// their values. For example, with 3 old elements and 2 new accessories, the list has 5
        /// elements, firstNewIndex is 3, and elements 3 and 4 receive accessoriesAsList[0] and [1].
        /// </summary>
        private static void AddAccessories(IGraph model, UserSelectionConfiguratorList accessoryList, List<Tuple<string, int>> accessoriesAsList)
        {
            var elementList = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, accessoryList).ToList();
            // The new elements are taken to be the last ones in the ordered list, so the element
            // order must put appended elements at the end for this offset to hit them.
            var firstNewIndex = elementList.Count - accessoriesAsList.Count;
            for (var i = firstNewIndex; i < elementList.Count; i++)
            {
                var mlfbOption = GetAccessoryMlfbOption(model, elementList[i]);
                var countOption = GetAccessoryCountOption(model, elementList[i]);
                // The index is shifted back by firstNewIndex so that the accessory tuples are read
                // from position zero while the list elements are read from the tail.
                mlfbOption.Value = accessoriesAsList[i - firstNewIndex].Item1;
                countOption.Value = accessoriesAsList[i - firstNewIndex].Item2;
            }
        }

        /// <summary>
        ///     Adds a variable number of accessory elements to the list of accessories.
        /// </summary>
        /// <param name="core">Core for adding new elements to the list</param>
        /// <param name="model">Actual model which contains the configLine</param>
        /// <param name="parent">Parent composition of the accessory list</param>
        /// <param name="accessories">The accessories to add</param>
        public static void AddAccessories(IUserSelectionConfiguratorCore core, IGraph model, UserSelectionConfiguratorComposition parent, IEnumerable<Tuple<string, int>> accessories)
        {
            var accessoryList = GetAccessoryList(model, parent);

            // The enumeration is materialized once so that the number of elements created and the
            // values written afterwards come from the same snapshot, even if the source is lazy.
            var accessoriesAsList = accessories.ToList();
            // One empty element is added per accessory before any value is written. The private
            // overload relies on exactly this count to find where the new elements begin.
            for (var i = 0; i < accessoriesAsList.Count; i++)
            {
                core.AddNewListElement(accessoryList);
            }

            // This must run after the elements are added, because it reads the refreshed ordered
            // children to locate the new tail.
            AddAccessories(model, accessoryList, accessoriesAsList);
        }

        /// <summary>
        ///     Add a new line to existing TextInfo option or adds existing.
        /// </summary>
        /// <param name="model">Actual model which contains the textInfo</param>
        /// <param name="composition">Original model composition to use</param>
        /// <param name="serviceWrapper">Service wrapper to produce the dynamic texts</param>
        /// <param name="textId">Text id from text lib</param>
        public static void AddInfoText(IGraph model, UserSelectionConfiguratorComposition composition, ServiceWrapper serviceWrapper, string textId)
        {
            var option = GetInfoTextOption(model, composition);
            // A composition without an InfoText child is left untouched.
            if (option == null)
            {
                return;
            }

            var setText = serviceWrapper.TextAppComponent.GetText(textId);

            // An empty option is set to the bare text, without a leading separator.
            if (!option.HasValue)
            {
                option.Value = setText;
                return;
            }

            // This is a substring test, so a text that is contained in a longer existing line also
            // counts as present and is not added again.
            if (option.Value.Contains(setText))
            {
                return;
            }

            option.Value = option.Value + " \r\n " + serviceWrapper.TextAppComponent.GetText(textId);
        }

        /// <summary>
        ///     Returns true if count of the AntennaConnection is greater then count of AccessPorts.
        /// </summary>
        /// <param name="model">Actual model which contains the antennaConnection</param>
        /// <returns>UserSelectionConfiguratorOptionalBool containing the boolean</returns>
        public static UserSelectionConfiguratorOptionalBool AntennaConnectionCountWarning(IGraph model)
        {
            return UserSelectionStructureHelper.GetBoolOnPage(model, "DevicePage", "AntennaConnectionCountWarning");
        }

        /// <summary>
        ///     Returns true if an option belongs to the configLine of AccessPoint.
        /// </summary>
        /// <param name="changedOptions">Changed options by update</param>
        /// <returns>True if an option belongs to the configLine of AccessPoint</returns>
        public static bool AnyOptionIsAccessPoint(this IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            return changedOptions.Any(option => option.TreeId.Contains("AccessPointComposition") || option.TreeId.Contains("AccessPointSelectorComposition"));
        }

        /// <summary>
        ///     Returns true if an option belongs to the configLine of Client.
        /// </summary>
        /// <param name="changedOptions">Changed options by update</param>
        /// <returns>True if an option belongs to the configLine of Client</returns>
        public static bool AnyOptionIsClient(this IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            return changedOptions.Any(option => option.TreeId.Contains("ClientComposition") || option.TreeId.Contains("ClientSelectorComposition"));
        }

        /// <summary>
        ///     Gets a tuple enumeration of Mlfb to add why enumeration of mlfb counts
        /// </summary>
        /// <param name="model">Actual model which contains them</param>
        /// <param name="parentComposition">Page where the accessory list is found</param>
        /// <returns>Tuple enumeration of the accessory list in the format of (mlfb, count)</returns>
        public static IEnumerable<Tuple<string, int>> GetAccessories(IGraph model, UserSelectionConfiguratorComposition parentComposition)
        {
            var accessoryList = GetAccessoryList(model, parentComposition);

            var orderedChildren = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, accessoryList);

            foreach (var element in orderedChildren)
            {
                var mlfbOption = GetAccessoryMlfbOption(model, element);
                var countOption = GetAccessoryCountOption(model, element);
                // Both values are required; an element with only one of them set contributes
                // nothing.
                if (mlfbOption.HasValue && countOption.HasValue)
                {
                    yield return new Tuple<string, int>(mlfbOption.Value, countOption.Value);
                }
            }
        }

        /// <summary>
        ///     Returns the count option of an accessory.
        /// </summary>
        /// <param name="model">Actual model which contains the count option</param>
        /// <param name="accessoryElement">Accessory list element</param>
        /// <returns>UserSelectionConfiguratorOptionalInt containing the count</returns>
        private static UserSelectionConfiguratorOptionalInt GetAccessoryCountOption(IGraph model, UserSelectionConfiguratorListElement accessoryElement)
        {
            return (UserSelectionConfiguratorOptionalInt)UserSelectionConfiguratorHelper.GetChild(model, accessoryElement, "Count");
        }

        /// <summary>
        ///     Returns the accessories list composition.
        /// </summary>
        /// <param name="model">Actual model which contains the accessory list</param>
        /// <param name="parentComposition">Page where the accessory list is found</param>
        /// <returns>UserSelectionConfiguratorList containing the accessory list</returns>
        public static UserSelectionConfiguratorList GetAccessoryList(IGraph model, UserSelectionConfiguratorComposition parentComposition)
        {
            return (UserSelectionConfiguratorList)UserSelectionConfiguratorHelper.GetChild(model, parentComposition, "AccessoryList");
        }

        /// <summary>
        ///     Returns the mlfb option of an accessory.
        /// </summary>
        /// <param name="model">Actual model which contains the mlfb option</param>
        /// <param name="accessoryElement">Accessory list element</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the mlfb option</returns>
        private static UserSelectionConfiguratorOptionalString GetAccessoryMlfbOption(IGraph model, UserSelectionConfiguratorListElement accessoryElement)
        {
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, accessoryElement, "Mlfb");
        }

        /// <summary>
        ///     Gets the composition of a page by checking.
        /// </summary>
        /// <param name="model">Actual model which contains the options</param>
        /// <returns>Accessory page composition</returns>
        public static UserSelectionConfiguratorComposition GetAccessoryPage(IGraph model)
        {
            return UserSelectionStructureHelper.GetPage(model, "AccessoryPage");
        }

        #region AccessPoint

        /// <summary>
        ///     Returns the composition of the AccessPoint if its selected otherwise null.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorComposition containing the composition structure</returns>
        public static UserSelectionConfiguratorComposition GetAccessPointComposition(IGraph model)
        {
            var page = UserSelectionStructureHelper.GetPage(model, "DeviceConfiguratorPage");
            if (null != page)
            {
                return (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetChild(model, page, "AccessPointComposition");
            }

            return null;
        }

        /// <summary>
        ///     Returns the count option of the AccessPoint.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalInt containing the count option</returns>
        public static UserSelectionConfiguratorOptionalInt GetAccessPointCountOption(this IGraph model)
        {
            var compositionDevice = GetAccessPointComposition(model);
            return GetDeviceOrAntennaCountOption(model, compositionDevice);
        }

        /// <summary>
        ///     Returns the device option of the AccessPoint.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the device option</returns>
        public static UserSelectionConfiguratorOptionalString GetAccessPointOption(this IGraph model)
        {
            var composition = GetAccessPointComposition(model);
            if (null != composition)
            {
                return UserSelectionStructureHelper.GetChildString(model, composition, "Device");
            }

            return null;
        }

        /// <summary>
        ///     Returns the placement option of the CableType from the AccessPoint.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the placement option</returns>
        public static UserSelectionConfiguratorOptionalString GetAccessPointPlacementOption(this IGraph model)
        {
            var composition = GetAccessPointSelectionComposition(model);
            return UserSelectionStructureHelper.GetChildString(model, composition, "Placement");
        }

        /// <summary>
        ///     Returns the composition of the AccessPoint if its selected otherwise null.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorComposition containing the composition structure</returns>
        public static UserSelectionConfiguratorComposition GetAccessPointSelectionComposition(IGraph model)
        {
            var page = UserSelectionStructureHelper.GetPage(model, "DeviceConfiguratorPage");
            if (null != page)
            {
                return (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetChild(model, page, "AccessPointSelectorComposition");
            }

            return null;
        }

        #endregion

        #region Antenna

        /// <summary>
        ///     Returns a list of all Antenna-Elements from the selected devices by an antenna list element.
        /// </summary>
        /// <param name="model">Actual model which contains the device option</param>
        /// <returns>List containing the antenna element</returns>
        public static List<UserSelectionConfiguratorListElement> GetAllAntennaComposition(IGraph model)
        {
            var accessPointOption = GetAccessPointOption(model);

            UserSelectionConfiguratorList interfaceList;

            var result = new List<UserSelectionConfiguratorListElement>();

            if (accessPointOption != null)
            {
                interfaceList = GetInterfaceList(model, accessPointOption);

                result.AddRange(UserSelectionConfiguratorListHelper.GetOrderedChildren(model, interfaceList).ToList());
            }

            var clientOption = GetClientOption(model);

            if (clientOption != null)
            {
                interfaceList = GetInterfaceList(model, clientOption);

                result.AddRange(UserSelectionConfiguratorListHelper.GetOrderedChildren(model, interfaceList).ToList());
            }
            else
            {
                // Get option if Client is not visible
                var clientDevicePage = GetDevicePage(model);
                var clientComposition = GetDeviceComposition(model, clientDevicePage);
                var clientDeviceOption = GetDeviceOption(model, clientComposition);

                interfaceList = GetInterfaceList(model, clientDeviceOption);

                result.AddRange(UserSelectionConfiguratorListHelper.GetOrderedChildren(model, interfaceList).ToList());
            }

            // The empty check is on interfaces, not antennas. Interfaces that have no antennas
            // still produce an empty list rather than null.
            if (!result.Any())
            {
                return null;
            }

            var antennaOptions = new List<UserSelectionConfiguratorListElement>();
            foreach (var interfaceElement in result)
            {
                var antennaList = GetAntennaListOption(model, interfaceElement);
                antennaOptions.AddRange(UserSelectionConfiguratorListHelper.GetOrderedChildren(model, antennaList).ToList());
            }

            return antennaOptions;
        }

        /// <summary>
        ///     Returns a list of all antenna-options from the selected devices.
        /// </summary>
        /// <param name="model">Actual model which contains the device option</param>
        /// <returns>List containing the options of the devices</returns>
        public static List<UserSelectionConfiguratorOptionalString> GetAllAntennaOption(IGraph model)
        {
            var antennaCompositions = GetAllAntennaComposition(model);
            if (null == antennaCompositions || !antennaCompositions.Any())
            {
                return null;
            }

            return antennaCompositions.Select(antennaComposition => GetAntennaOption(model, antennaComposition)).ToList();
        }

        /// <summary>
        ///     Gets the data from the angled option of the antenna list composition.
        /// </summary>
        /// <param name="model">Actual model which contains the options</param>
        /// <param name="antennaComposition">Composition where the angled option is found</param>
        /// <returns>Optional bool containing the data of the angled option</returns>
        public static UserSelectionConfiguratorOptionalBool GetAntennaAngledOption(IGraph model, UserSelectionConfiguratorComposition antennaComposition)
        {
            return (UserSelectionConfiguratorOptionalBool)UserSelectionConfiguratorHelper.GetChild(model, antennaComposition, "Angled");
        }

        /// <summary>
        ///     Gets the data from the characteristics option of the antenna list composition.
        /// </summary>
        /// <param name="model">Actual model which contains the options</param>
        /// <param name="antennaComposition">Composition where the characteristics option is found</param>
        /// <returns>Optional string containing the data of the characteristics option</returns>
        public static UserSelectionConfiguratorOptionalString GetAntennaCharacteristicsOption(IGraph model, UserSelectionConfiguratorComposition antennaComposition)
        {
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, antennaComposition, "Characteristics");
        }

        /// <summary>
        ///     Returns the composition with all antenna elements.
        /// </summary>
        /// <param name="model">Actual model which contains the deviceOption</param>
        /// <param name="deviceOption">Option which contains the reference to its interaction option</param>
        /// <returns>Composition of the device</returns>
        /// <returns>A UserSelectionConfiguratorComposition containing the list with the antennaList</returns>
        public static IEnumerable<UserSelectionConfiguratorComposition> GetAntennaElements(IGraph model, UserSelectionConfiguratorOptionalString deviceOption)
        {
            var interfaceList = GetInterfaceList(model, deviceOption);
            var orderedInterfaces = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, interfaceList);

            foreach (var interfaceElement in orderedInterfaces)
            {
                var antennaList = GetAntennaListOption(model, interfaceElement);
                var orderedAntennaElements = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, antennaList);

                foreach (var antenna in orderedAntennaElements)
                {
                    yield return antenna;
                }
            }
        }

        /// <summary>
        ///     Returns the AntennaElements of the given Option by an AntennaOption
        /// </summary>
        /// <param name="model">Model which contains the antennaOption</param>
        /// <param name="antennaElement">Option from an AntennaElement</param>
        /// <returns>List of all available antennaElements by an antennaOption</returns>
        private static IEnumerable<UserSelectionConfiguratorListElement> GetAntennaElementsOfDeviceByAntennaOption(IGraph model, UserSelectionConfiguratorListElement antennaElement)
        {
            if (null == antennaElement)
            {
                return Enumerable.Empty<UserSelectionConfiguratorListElement>();
            }

            var deviceOption = GetDeviceOptionForAntennaComposition(model, antennaElement);
            var interfaceList = GetInterfaceList(model, deviceOption);
            var orderedInterfaces = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, interfaceList).ToList();
            if (!orderedInterfaces.Any())
            {
                return null;
            }

            // The result is deferred: the antenna lists are read only when the caller enumerates
            // it.
            return orderedInterfaces.Select(interfaceElement => GetAntennaListOption(model, interfaceElement)).SelectMany(antenna => UserSelectionConfiguratorListHelper.GetOrderedChildren(model, antenna));
        }

        /// <summary>
        ///     Returns the option of the frequency option.
        /// </summary>
        /// <param name="model">Actual model which contains the frequency option</param>
        /// <param name="antennaComposition">Option from an AntennaElement</param>
        /// <returns>Frequency option of the AntennaElement</returns>
        public static UserSelectionConfiguratorOptionalString GetAntennaFrequencyOption(IGraph model, UserSelectionConfiguratorComposition antennaComposition)
        {
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, antennaComposition, "Frequency");
        }

        /// <summary>
        ///     Gets the correct antenna list element by either its lp or ap antenna option.
        /// </summary>
        /// <param name="model">Actual model which contains the options</param>
        /// <param name="changedOptions">Changed options by update</param>
        /// <param name="searchForAccessPoint">True if its an access-point, false if its a client</param>
        /// <returns>Min one antenna list element of an device</returns>
        public static IEnumerable<UserSelectionConfiguratorListElement> GetAntennaListElementByVariousOptions(this IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions, bool searchForAccessPoint)
        {
            // Picks the first changed option that lies in an antenna list of the requested device
            // kind, as judged by its TreeId. If there is none, antennaListOption is null.
            var antennaListOption = searchForAccessPoint ? changedOptions.FirstOrDefault(OptionIsAccessPointAntennaList) : changedOptions.FirstOrDefault(OptionIsClientAntennaList);

            // GetParentSafe is used because antennaListOption may be null here. A parent that is
            // not a list element also falls through to the fallback below.
            var antennaElement = UserSelectionConfiguratorHelper.GetParentSafe(model, antennaListOption) as UserSelectionConfiguratorListElement;
            if (null != antennaElement)
            {
                return GetAntennaElementsOfDeviceByAntennaOption(model, antennaElement);
            }

            // With no matching changed option, the first antenna of the access point or of the
            // client is used as the anchor for the same lookup.
            if (searchForAccessPoint)
            {
                antennaElement = GetFirstAntennaCompositionFromAccessPoint(model);
                return GetAntennaElementsOfDeviceByAntennaOption(model, antennaElement);
            }

            antennaElement = GetFirstAntennaCompositionFromClient(model);
            return GetAntennaElementsOfDeviceByAntennaOption(model, antennaElement);
        }

        /// <summary>
        ///     Returns the antenna option from the antennaListOption.
        /// </summary>
        /// <param name="model">Actual model which contains the antenna option</param>
        /// <param name="interfaceElement">Interface option whiches children contains the antenna option</param>
        /// <returns>Antenna option</returns>
        public static UserSelectionConfiguratorList GetAntennaListOption(IGraph model, UserSelectionConfiguratorListElement interfaceElement)
        {
            return UserSelectionStructureHelper.GetChildList(model, interfaceElement, "AntennaList");
        }

        /// <summary>
        ///     Gets the data from the montagePlacement option of the antenna list composition.
        /// </summary>
        /// <param name="model">Actual model which contains the options</param>
        /// <param name="antennaComposition">Composition where the montageType option is found</param>
        /// <returns>Optional string containing the data of the montageType option</returns>
        public static UserSelectionConfiguratorOptionalString GetAntennaMontagePlacementOption(IGraph model, UserSelectionConfiguratorComposition antennaComposition)
        {
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, antennaComposition, "MontagePlacement");
        }

        /// <summary>
        ///     Gets the data from the montagetypeOption of the antenna list composition.
        /// </summary>
        /// <param name="model">Actual model which contains the options</param>
        /// <param name="antennaComposition">Composition where the montageType option is found</param>
        /// <returns>Optional string containing the data of the montageType option</returns>
        public static UserSelectionConfiguratorOptionalString GetAntennaMontageTypeOption(IGraph model, UserSelectionConfiguratorComposition antennaComposition)
        {
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, antennaComposition, "MontageType");
        }

        /// <summary>
        ///     Gets the data from the antennaNotEditableOption of the antenna list composition.
        /// </summary>
        /// <param name="model">Actual model which contains the options</param>
        /// <param name="antennaOption">Option from the boolOption.</param>
        /// <returns>Optional bool containing the data of the antennaNotEditable option</returns>
        public static UserSelectionConfiguratorOptionalBool GetAntennaNotEditableOption(this IGraph model, UserSelectionConfiguratorOptionalString antennaOption)
        {
            var antennaComposition = (UserSelectionConfiguratorListElement)UserSelectionConfiguratorHelper.GetParent(model, antennaOption);
            return (UserSelectionConfiguratorOptionalBool)UserSelectionConfiguratorHelper.GetChild(model, antennaComposition, "AntennaNotEditable");
        }

        /// <summary>
        ///     Gets the data from the antenna option form antennaListElement.
        /// </summary>
        /// <param name="model">Actual model which contains the options</param>
        /// <param name="antennaListElement">Composition where the antenna option is found</param>
        /// <returns>Optional string containing the data of the antenna option</returns>
        public static UserSelectionConfiguratorOptionalString GetAntennaOption(this IGraph model, UserSelectionConfiguratorComposition antennaListElement)
        {
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, antennaListElement, "Antenna");
        }

        #endregion

        /// <summary>
        ///     Returns the count option from the articleRow.
        /// </summary>
        /// <param name="model">Actual model which contains the count option</param>
        /// <param name="articleRow">Options row identification</param>
        /// <returns>Count option</returns>
        public static UserSelectionConfiguratorOptionalInt GetArticleCountOption(IGraph model, UserSelectionConfiguratorListElement articleRow)
        {
            return UserSelectionStructureHelper.GetChildInt(model, articleRow, "Count");
        }

        /// <summary>
        ///     Returns the mlfb option from the articleRow.
        /// </summary>
        /// <param name="model">Actual model which contains the mlfb option</param>
        /// <param name="articleRow">Options row identification</param>
        /// <returns>Mlfb option</returns>
        public static UserSelectionConfiguratorOptionalString GetArticleMlfbOption(IGraph model, UserSelectionConfiguratorListElement articleRow)
        {
            return UserSelectionStructureHelper.GetChildString(model, articleRow, "Mlfb");
        }

        /// <summary>
        ///     Returns the accessories list composition of the cable accessory list.
        /// </summary>
        /// <param name="model">Actual model which contains the accessory list</param>
        /// <returns>UserSelectionConfiguratorList containing the accessory list</returns>
        public static UserSelectionConfiguratorList GetCableAccessoryListFromPage(IGraph model)
        {
            return UserSelectionStructureHelper.GetListOnPage(model, "AccessoryPage", "CableList");
        }

        /// <summary>
        ///     Returns the option of the cable type from the AccessPointSelection
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>CableType option of the AccessPointSelection</returns>
        public static UserSelectionConfiguratorOptionalString GetCableTypeOption(this IGraph model)
        {
            var composition = GetAccessPointSelectionComposition(model);
            return UserSelectionStructureHelper.GetChildString(model, composition, "CableType");
        }

        /// <summary>
        ///     Returns the option for centralManagementShouldBeRedundant
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalBool containing the redundancy for the device central management</returns>
        public static UserSelectionConfiguratorOptionalBool GetCentralManagementShouldBeRedundantOption(this IGraph model)
        {
            var composition = GetAccessPointSelectionComposition(model);
            return UserSelectionStructureHelper.GetChildBool(model, composition, "CentralManagementShouldBeRedundant");
        }

        #region clientPart

        /// <summary>
        ///     Returns the option of the clientCableLength.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <param name="antennaComposition">Composition of an antenna element</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the antenna cable length</returns>
        public static UserSelectionConfiguratorOptionalString GetClientAntennaCableLengthOption(IGraph model, UserSelectionConfiguratorComposition antennaComposition)
        {
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, antennaComposition, "CableLengthClientAntenna");
        }

        /// <summary>
        ///     Returns the option of the clientCableLength.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <param name="antennaComposition">Composition of an antenna element</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the bushing cable length</returns>
        public static UserSelectionConfiguratorOptionalString GetClientBushingAntennaCableLengthOption(IGraph model, UserSelectionConfiguratorComposition antennaComposition)
        {
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, antennaComposition, "CableLengthBushingAntenna");
        }

        /// <summary>
        ///     Returns the option of the clientCableLength.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <param name="antennaComposition">Composition of an antenna element</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the bushing cable length</returns>
        public static UserSelectionConfiguratorOptionalString GetClientBushingCableLengthOption(IGraph model, UserSelectionConfiguratorComposition antennaComposition)
        {
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, antennaComposition, "CableLengthClientBushing");
        }

        /// <summary>
        ///     Returns the option of the antenna cable length lp for cabinet bushing client.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <param name="antennaComposition">Composition of an antenna element</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the bushing cable length</returns>
        public static UserSelectionConfiguratorOptionalString GetClientCabinetBushingLpCableLengthOption(IGraph model, UserSelectionConfiguratorComposition antennaComposition)
        {
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, antennaComposition, "CableLengthSsdLp");
        }

        /// <summary>
        ///     Returns the option for clientCabinetBushingOption
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <param name="antennaComposition">Original model composition to use</param>
        /// <returns>UserSelectionConfiguratorOptionalBool containing the cabinet bushing</returns>
        public static UserSelectionConfiguratorOptionalBool GetClientCabinetBushingOption(IGraph model, UserSelectionConfiguratorComposition antennaComposition)
        {
            // A null composition yields null rather than a lookup on a missing parent.
            if (null != antennaComposition)
            {
                return (UserSelectionConfiguratorOptionalBool)UserSelectionConfiguratorHelper.GetChild(model, antennaComposition, "CabinetBushing");
            }

            return null;
        }

        /// <summary>
        ///     Returns the option of the clientCableType.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the cable type</returns>
        public static UserSelectionConfiguratorOptionalString GetClientCableType(this IGraph model)
        {
            var composition = GetClientSelectionComposition(model);
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, composition, "CableType");
        }

        /// <summary>
        ///     Returns the composition of the Client if its selected otherwise null.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorComposition containing the composition structure</returns>
        public static UserSelectionConfiguratorComposition GetClientComposition(this IGraph model)
        {
            var page = UserSelectionStructureHelper.GetPage(model, "DeviceConfiguratorPage");
            if (null != page)
            {
                return (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetChild(model, page, "ClientComposition");
            }

            return null;
        }

        /// <summary>
        ///     Returns the count option of the count from the Client.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalInt containing the count option</returns>
        public static UserSelectionConfiguratorOptionalInt GetClientCount(this IGraph model)
        {
            var composition = GetClientSelectionComposition(model);
            return (UserSelectionConfiguratorOptionalInt)UserSelectionConfiguratorHelper.GetChild(model, composition, "Count");
        }

        /// <summary>
        ///     Returns the client option of the client selection.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the client option</returns>
        public static UserSelectionConfiguratorOptionalString GetClientDeviceOption(this IGraph model)
        {
            var composition = GetClientSelectionComposition(model);
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, composition, "Client");
        }

        /// <summary>
        ///     Returns the option for clientAreaCabinetDependingOption
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <param name="antennaComposition">Original model composition to use</param>
        /// <returns>UserSelectionConfiguratorOptionalBool containing the client is placed outside</returns>
        public static UserSelectionConfiguratorOptionalBool GetClientIsPlacedOutsideOption(IGraph model, UserSelectionConfiguratorComposition antennaComposition)
        {
            // A null composition yields null.
            if (null != antennaComposition)
            {
                return (UserSelectionConfiguratorOptionalBool)UserSelectionConfiguratorHelper.GetChild(model, antennaComposition, "IsPlacedOutside");
            }

            return null;
        }

        /// <summary>
        ///     Returns the option of the lp antennaCableLength.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <param name="antennaComposition">Composition of an antenna element</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the antenna cable length</returns>
        public static UserSelectionConfiguratorOptionalString GetClientLpAntennaCableLengthOption(IGraph model, UserSelectionConfiguratorComposition antennaComposition)
        {
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, antennaComposition, "CableLengthLpAntenna");
        }

        /// <summary>
        ///     Returns the option of the lp clientCableLength.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <param name="antennaComposition">Composition of an antenna element</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the antenna cable length</returns>
        public static UserSelectionConfiguratorOptionalString GetClientLpCableLengthOption(IGraph model, UserSelectionConfiguratorComposition antennaComposition)
        {
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, antennaComposition, "CableLengthClientLp");
        }

        /// <summary>
        ///     Returns the device option of the Client if its selected otherwise null.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the device option</returns>
        public static UserSelectionConfiguratorOptionalString GetClientOption(this IGraph model)
        {
            var composition = GetClientComposition(model);
            if (null != composition)
            {
                return UserSelectionStructureHelper.GetChildString(model, composition, "Device");
            }

            return null;
        }

        /// <summary>
        ///     Returns the option of the placement.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the client placement</returns>
        public static UserSelectionConfiguratorOptionalString GetClientPlacementOption(this IGraph model)
        {
            var composition = GetClientSelectionComposition(model);
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, composition, "PlacementOption");
        }

        /// <summary>
        ///     Returns the composition of the client device if its selected otherwise null.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorComposition containing the composition structure</returns>
        public static UserSelectionConfiguratorComposition GetClientSelectionComposition(this IGraph model)
        {
            var page = UserSelectionStructureHelper.GetPage(model, "DeviceConfiguratorPage");
            if (null != page)
            {
                return (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetChild(model, page, "ClientSelectorComposition");
            }

            return null;
        }

        /// <summary>
        ///     Returns the device option of the info from the Client.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the device option</returns>
        public static UserSelectionConfiguratorOptionalString GetClienttOption(IGraph model)
        {
            var composition = GetClientComposition(model);
            if (null != composition)
            {
                return UserSelectionStructureHelper.GetChildString(model, composition, "Device");
            }

            return null;
        }

        /// <summary>
        ///     Returns the option for clientUseInternalAntenna
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalBool containing usage of internal client antenna</returns>
        public static UserSelectionConfiguratorOptionalBool GetClientUseInternalAntenna(this IGraph model)
        {
            var composition = GetClientSelectionComposition(model);
            return (UserSelectionConfiguratorOptionalBool)UserSelectionConfiguratorHelper.GetChild(model, composition, "InternalAntenna");
        }

        #endregion

        /// <summary>
        ///     Returns the option of the mlfbController.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the mlfbController</returns>
        public static UserSelectionConfiguratorOptionalString GetControllerMlfbOption(IGraph model)
        {
            var composition = GetAccessPointSelectionComposition(model);
            return UserSelectionStructureHelper.GetChildString(model, composition, "ControllerMlfb");
        }

        /// <summary>
        ///     Returns the option for redundantController
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <param name="composition">Composition which contains the controllerRedundant option</param>
        /// <returns>UserSelectionConfiguratorOptionalBool containing the isController</returns>
        public static UserSelectionConfiguratorOptionalBool GetControllerRedundantOption(IGraph model, UserSelectionConfiguratorComposition composition)
        {
            return UserSelectionStructureHelper.GetChildBool(model, composition, "ControllerRedundant");
        }

        /// <summary>
        ///     Returns the option of the instance isoCode.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the country</returns>
        public static UserSelectionConfiguratorOptionalString GetCountryIsoOption(this IGraph model)
        {
            if (IwlanCalculationHelper.GetConfiguratorType(model) != IwlanConfigurators.IwlanSystemConfigurator)
            {
                return UserSelectionStructureHelper.GetStringOnPage(model, "DevicePage", "InternalCountryIso");
            }

            return UserSelectionStructureHelper.GetStringOnPage(model, "SystemConfiguratorPage", "InternalCountryIso");
        }

        /// <summary>
        ///     Returns the option of the instance country.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the country</returns>
        public static UserSelectionConfiguratorOptionalString GetCountryOption(this IGraph model)
        {
            if (IwlanCalculationHelper.GetConfiguratorType(model) != IwlanConfigurators.IwlanSystemConfigurator)
            {
                return UserSelectionStructureHelper.GetStringOnPage(model, "DevicePage", "Country");
            }

            return UserSelectionStructureHelper.GetStringOnPage(model, "SystemConfiguratorPage", "Country");
        }

        /// <summary>
        ///     Gets the composition of a DeviceComposition.
        /// </summary>
        /// <param name="model">Actual model which contains the options</param>
        /// <param name="page">Page composition which contains the device</param>
        /// <returns>Device composition</returns>
        public static UserSelectionConfiguratorComposition GetDeviceComposition(IGraph model, UserSelectionConfiguratorComposition page)
        {
            return (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetChild(model, page, "DeviceComposition");
        }

        /// <summary>
        ///     Gets the composition of a DeviceConfigurationPage by checking.
        /// </summary>
        /// <param name="model">Actual model which contains the options</param>
        /// <returns>Device configuration page composition</returns>
        public static UserSelectionConfiguratorComposition GetDeviceConfigurationPage(IGraph model)
        {
            return UserSelectionStructureHelper.GetPage(model, "DeviceConfiguratorPage");
        }

        /// <summary>
        ///     Returns the device option.
        /// </summary>
        /// <param name="model">Actual model which contains the device option</param>
        /// <param name="composition">List which contains the selected devices</param>
        /// <returns>Device option</returns>
        public static UserSelectionConfiguratorOptionalString GetDeviceOption(this IGraph model, UserSelectionConfiguratorComposition composition)
        {
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, composition, "Device");
        }

        /// <summary>
        ///     Returns the device by an antennaList element.
        /// </summary>
        /// <param name="model">Actual model which contains the device option</param>
        /// <param name="antennaListElement">Option which contains the reference to its interaction option</param>
        /// <returns>Device by an antenna element</returns>
        public static UserSelectionConfiguratorOptionalString GetDeviceOptionForAntennaComposition(IGraph model, UserSelectionConfiguratorComposition antennaListElement)
        {
            var antennaList = (UserSelectionConfiguratorList)UserSelectionConfiguratorHelper.GetParent(model, antennaListElement);
            var interfaceElement = (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetParent(model, antennaList);
            var deviceInterfaceList = (UserSelectionConfiguratorList)UserSelectionConfiguratorHelper.GetParent(model, interfaceElement);
            var deviceComposition = (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetParent(model, deviceInterfaceList);

            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, deviceComposition, "Device");
        }

        /// <summary>
        ///     Returns the device or antenna count option.
        /// </summary>
        /// <param name="model">Actual model which contains the count option</param>
        /// <param name="parentComposition">Option which contains the reference to its interaction option</param>
        /// <returns>A UserSelectionConfiguratorOptionalInt containing the count</returns>
        public static UserSelectionConfiguratorOptionalInt GetDeviceOrAntennaCountOption(this IGraph model, UserSelectionConfiguratorComposition parentComposition)
        {
            return (UserSelectionConfiguratorOptionalInt)UserSelectionConfiguratorHelper.GetChild(model, parentComposition, "Count");
        }

        /// <summary>
        ///     Returns the device or antenna count option.
        /// </summary>
        /// <param name="model">Actual model which contains the count option</param>
        /// <param name="deviceOrAntennaOption">Option which contains the reference to its interaction option</param>
        /// <returns>A UserSelectionConfiguratorOptionalInt containing the count</returns>
        public static UserSelectionConfiguratorOptionalInt GetDeviceOrAntennaCountOption(this IGraph model, UserSelectionConfiguratorOptionalString deviceOrAntennaOption)
        {
            var parentComposition = (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetParent(model, deviceOrAntennaOption);

            return GetDeviceOrAntennaCountOption(model, parentComposition);
        }

        /// <summary>
        ///     Gets the composition of a DevicePage by checking.
        /// </summary>
        /// <param name="model">Actual model which contains the options</param>
        /// <returns>Device page composition</returns>
        public static UserSelectionConfiguratorComposition GetDevicePage(IGraph model)
        {
            return UserSelectionStructureHelper.GetPage(model, "DevicePage");
        }

        /// <summary>
        ///     Gets the data from the devicePlug option of the composition.
        /// </summary>
        /// <param name="model">Actual model which contains the options</param>
        /// <param name="composition">Composition where the devicePlug option is found</param>
        /// <returns>Optional string containing the data of the devicePlug option</returns>
        public static UserSelectionConfiguratorOptionalString GetDevicePlugOption(this IGraph model, UserSelectionConfiguratorComposition composition)
        {
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, composition, "DevicePlug");
        }

        /// <summary>
        ///     Returns the Error option for the page.
        /// </summary>
        /// <param name="model">Actual model which contains the options</param>
        /// <param name="page">Page composition which contains the Error option</param>
        /// <returns>Error option</returns>
        public static UserSelectionConfiguratorOptionalBool GetErrorOption(IGraph model, UserSelectionConfiguratorComposition page)
        {
            return (UserSelectionConfiguratorOptionalBool)UserSelectionConfiguratorHelper.GetChild(model, page, "Error");
        }

        #region accessPointPart

        /// <summary>
        ///     Returns the first antenna from the AccessPoint.
        /// </summary>
        /// <param name="model">Actual model which contains the device option</param>
        /// <returns>First antenna from the accessPoint</returns>
        public static UserSelectionConfiguratorListElement GetFirstAntennaCompositionFromAccessPoint(IGraph model)
        {
            var accessPointOption = GetAccessPointOption(model);

            //
            // If Client is visible, AccessPoint is also visible
            //
            if (null == accessPointOption)
            {
                return null;
            }

            // Get all options on the page from the DeviceSelection
            var interfaceList = GetInterfaceList(model, accessPointOption);
            var children = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, interfaceList).ToList();
            if (!children.Any())
            {
                return null;
            }

            // get the first element from the page
            var antennaList = GetAntennaListOption(model, children.First());
            return UserSelectionConfiguratorListHelper.GetOrderedChildren(model, antennaList).ToList().FirstOrDefault();
        }

        /// <summary>
        ///     Returns the first antenna from the Client.
        /// </summary>
        /// <param name="model">Actual model which contains the device option</param>
        /// <returns>First antenna from the client</returns>
        public static UserSelectionConfiguratorListElement GetFirstAntennaCompositionFromClient(IGraph model)
        {
            var clientComposition = GetClientOption(model);

            //
            // If Client is visible, AccessPoint is also visible
            //
            if (null == clientComposition)
            {
                return null;
            }

            // Get all options on the page from the DeviceSelection
            var interfaceList = GetInterfaceList(model, clientComposition);
            var children = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, interfaceList).ToList();
            if (!children.Any())
            {
                return null;
            }

            // get the first element from the page
            var antennaList = GetAntennaListOption(model, children.First());
            return UserSelectionConfiguratorListHelper.GetOrderedChildren(model, antennaList).ToList().FirstOrDefault();
        }

        /// <summary>
        ///     Gets the first antenna option from the AccessPoint.
        /// </summary>
        /// <param name="model">Actual model which contains the device option</param>
        /// <returns>First antenna from the accessPoint</returns>
        public static UserSelectionConfiguratorOptionalString GetFirstAntennaOptionFromAccessPoint(this IGraph model)
        {
            var antennaElement = GetFirstAntennaCompositionFromAccessPoint(model);
            if (null == antennaElement)
            {
                return null;
            }

            return GetAntennaOption(model, antennaElement);
        }

        /// <summary>
        ///     Gets the first antenna option from the Client.
        /// </summary>
        /// <param name="model">Actual model which contains the device option</param>
        /// <returns>First antenna from the client</returns>
        public static UserSelectionConfiguratorOptionalString GetFirstAntennaOptionFromClient(IGraph model)
        {
            var antennaElement = GetFirstAntennaCompositionFromClient(model);
            if (null == antennaElement)
            {
                return null;
            }

            return GetAntennaOption(model, antennaElement);
        }

        #region Other

        /// <summary>
        ///     Gets the data form the InfoText option of the device composition.
        /// </summary>
        /// <param name="model">Actual model which contains the options</param>
        /// <param name="composition">Composition where the info text option is found</param>
        /// <returns>Optional string containing the data of the info text option</returns>
        public static UserSelectionConfiguratorOptionalString GetInfoTextOption(IGraph model, UserSelectionConfiguratorComposition composition)
        {
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, composition, "InfoText");
        }

        /// <summary>
        ///     Returns the interfaceElement of antennaOption.
        /// </summary>
        /// <param name="model">Actual model which contains the interface</param>
        /// <param name="antennaOption">Antenna option of actual option</param>
        /// <returns>Antenna interface list element</returns>
        public static UserSelectionConfiguratorListElement GetInterfaceElementForAntennaOption(IGraph model, UserSelectionConfiguratorOptionalString antennaOption)
        {
            var antennaElement = (UserSelectionConfiguratorListElement)UserSelectionConfiguratorHelper.GetParent(model, antennaOption);
            var antennaList = (UserSelectionConfiguratorList)UserSelectionConfiguratorHelper.GetParent(model, antennaElement);
            return (UserSelectionConfiguratorListElement)UserSelectionConfiguratorHelper.GetParent(model, antennaList);
        }

        /// <summary>
        ///     Returns the interface list containing the device interfaces.
        /// </summary>
        /// <param name="model">Actual model which contains the interface list</param>
        /// <param name="deviceOption">Device option of the device composition</param>
        /// <returns>Interface list containing the device interface list</returns>
        public static UserSelectionConfiguratorList GetInterfaceList(IGraph model, UserSelectionConfiguratorOptionalString deviceOption)
        {
            var deviceComposition = (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetParent(model, deviceOption);
            return (UserSelectionConfiguratorList)UserSelectionConfiguratorHelper.GetChild(model, deviceComposition, "InterfaceList");
        }

        /// <summary>
        ///     Returns the option for internalAntenna
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalBool containing the internalAntenna</returns>
        public static UserSelectionConfiguratorOptionalBool GetInternalAntennaOption(this IGraph model)
        {
            var composition = GetAccessPointSelectionComposition(model);
            return UserSelectionStructureHelper.GetChildBool(model, composition, "InternalAntenna");
        }

        /// <summary>
        ///     Returns the option for internalCountAp
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalInt containing the internalCountAp</returns>
        public static UserSelectionConfiguratorOptionalInt GetInternalCountApOption(this IGraph model)
        {
            var composition = GetAccessPointSelectionComposition(model);
            return UserSelectionStructureHelper.GetChildInt(model, composition, "InternalCountAp");
        }

        /// <summary>
        ///     Gets the data from the keyPlug option of the composition.
        /// </summary>
        /// <param name="model">Actual model which contains the options</param>
        /// <param name="composition">Composition where the keyPlug option is found</param>
        /// <returns>Optional string containing the data of the keyPlug option</returns>
        public static UserSelectionConfiguratorOptionalString GetKeyPlugOption(this IGraph model, UserSelectionConfiguratorComposition composition)
        {
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, composition, "KeyPlug");
        }

        /// <summary>
        ///     Returns the option for KeyPlugWarning
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalBool containing the KeyPlugWarning</returns>
        public static UserSelectionConfiguratorOptionalBool GetKeyPlugWarningOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetBoolOnPage(model, "DevicePage", "KeyPlugWarning");
        }

        /// <summary>
        ///     Gets the data from the montage kit option of the composition.
        /// </summary>
        /// <param name="model">Actual model which contains the options</param>
        /// <param name="composition">Composition where the montage kit option is found</param>
        /// <returns>Optional string containing the data of the montage kit option</returns>
        internal static UserSelectionConfiguratorOptionalString GetMontageKitOption(IGraph model, UserSelectionConfiguratorComposition composition)
        {
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, composition, "MontageKit");
        }

        /// <summary>
        ///     Returns the option of the NeedCentralManagementForAp
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalBool containing the need for a central management of the access points</returns>
        public static UserSelectionConfiguratorOptionalBool GetNeedCentralManagementForApOption(this IGraph model)
        {
            var composition = GetAccessPointSelectionComposition(model);
            return UserSelectionStructureHelper.GetChildBool(model, composition, "NeedCentralManagementForAp");
        }

        /// <summary>
        ///     Returns the option of the NeedConformalCoating
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalBool containing the NeedConformalCoating</returns>
        public static UserSelectionConfiguratorOptionalBool GetNeedConformalCoating(this IGraph model)
        {
            var composition = GetAccessPointSelectionComposition(model);
            if (null == composition)
            {
                return null;
            }

            return UserSelectionStructureHelper.GetChildBool(model, composition, "ConformalCoating");
        }

        /// <summary>
        ///     Returns the option of the NeedEec
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalBool containing the NeedEec</returns>
        public static UserSelectionConfiguratorOptionalBool GetNeedEecOption(this IGraph model)
        {
            var composition = GetAccessPointSelectionComposition(model);
            return UserSelectionStructureHelper.GetChildBool(model, composition, "NeedEec");
        }

        /// <summary>
        ///     Returns the option of the SlotInSlot MC
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalBool containing the SlotInSlot MC</returns>
        public static UserSelectionConfiguratorOptionalBool GetNeedIpcfMcOption(this IGraph model)
        {
            return UserSelectionStructureHelper.GetBoolOnPage(model, "SystemConfiguratorPage", "NeedIpcfMc");
        }

        /// <summary>
        ///     Returns the option of the Rcoax
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalBool containing the needRcoax</returns>
        public static UserSelectionConfiguratorOptionalBool GetNeedRcoaxOption(this IGraph model)
        {
            var configuratorType = IwlanCalculationHelper.GetConfiguratorType(model);

            var compositionSystem = GetSystemConfiguratorPage(model);

            if (configuratorType != IwlanConfigurators.IwlanSystemConfigurator)
            {
                return UserSelectionStructureHelper.GetBoolOnPage(model, "DevicePage", "NeedRcoax");
            }

            return null == compositionSystem ? null : UserSelectionStructureHelper.GetChildBool(model, compositionSystem, "NeedRcoax");
        }

        /// <summary>
        ///     Returns the option of the NeedRealTime
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalBool containing the NeedRealTime</returns>
        public static UserSelectionConfiguratorOptionalBool GetNeedRealTimeOption(this IGraph model)
        {
            var composition = GetSystemConfiguratorPage(model);

            return UserSelectionStructureHelper.GetChildBool(model, composition, "NeedRealTime");
        }

        /// <summary>
        ///     Returns the option of the NeedRealTime from the given composition
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <param name="composition">Original model composition to use</param>
        /// <returns>UserSelectionConfiguratorOptionalBool containing the NeedRealTime</returns>
        public static UserSelectionConfiguratorOptionalBool GetNeedRealTimeOptionDirectSelector(this IGraph model, UserSelectionConfiguratorComposition composition)
        {
            return (UserSelectionConfiguratorOptionalBool)UserSelectionConfiguratorHelper.GetChild(model, composition, "NeedRealTime");
        }

        /// <summary>
        ///     Returns the option of the RCoax counts
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalInt containing the RCoax counts</returns>
        public static UserSelectionConfiguratorOptionalInt GetNoRCoaxCountApOption(this IGraph model)
        {
            var composition = GetAccessPointSelectionComposition(model);
            return UserSelectionStructureHelper.GetChildInt(model, composition, "NoRCoaxCountAp");
        }

        /// <summary>
        ///     Returns the accessories list composition of the plugs List.
        /// </summary>
        /// <param name="model">Actual model which contains the plug list</param>
        /// <returns>UserSelectionConfiguratorList containing the plug list</returns>
        public static UserSelectionConfiguratorList GetPlugsListFromPage(IGraph model)
        {
            return UserSelectionStructureHelper.GetListOnPage(model, "AccessoryPage", "PlugsList");
        }

        /// <summary>
        ///     Returns the option of the possibleAccessPoint
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the option</returns>
        public static UserSelectionConfiguratorOptionalString GetPossibleAccessPointOption(this IGraph model)
        {
            var composition = GetAccessPointSelectionComposition(model);
            return UserSelectionStructureHelper.GetChildString(model, composition, "AccessPoint");
        }

        /// <summary>
        ///     Returns the power supply accessories list composition of the accessory list.
        /// </summary>
        /// <param name="model">Actual model which contains the accessory list</param>
        /// <returns>UserSelectionConfiguratorList containing the accessory list</returns>
        public static UserSelectionConfiguratorList GetPowerSupplyAccessoryListFromPage(IGraph model)
        {
            return UserSelectionStructureHelper.GetListOnPage(model, "AccessoryPage", "PowerSupplyList");
        }

        /// <summary>
        ///     Returns the RCoax accessories list composition of the accessory list.
        /// </summary>
        /// <param name="model">Actual model which contains the accessory list</param>
        /// <returns>UserSelectionConfiguratorList containing the accessory list</returns>
        public static UserSelectionConfiguratorList GetRcoaxAccessoryListFromPage(IGraph model)
        {
            return UserSelectionStructureHelper.GetListOnPage(model, "AccessoryPage", "RcoaxAccessoryList");
        }

        /// <summary>
        ///     Returns the RCoax option of the rCoaxAntennaCableLength
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the rCoaxAntennaCableLength</returns>
        public static UserSelectionConfiguratorOptionalString GetRCoaxApAntennaCableLengthOption(this IGraph model)
        {
            var accessPointComposition = GetAccessPointSelectionComposition(model);

            return UserSelectionStructureHelper.GetChildString(model, accessPointComposition, "RCoaxApAntennaCableLength");
        }

        /// <summary>
        ///     Returns the RCoax option of the rCoaxBushingCableLength
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the rCoaxBushingCableLength</returns>
        public static UserSelectionConfiguratorOptionalString GetRCoaxApBushingCableLengthOption(this IGraph model)
        {
            var accessPointComposition = GetAccessPointSelectionComposition(model);

            return UserSelectionStructureHelper.GetChildString(model, accessPointComposition, "RCoaxApBushingCableLength");
        }

        /// <summary>
        ///     Returns the RCoax option of the rCoaxLpCableLength
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the rCoaxLpCableLength</returns>
        public static UserSelectionConfiguratorOptionalString GetRCoaxApLpCableLengthOption(this IGraph model)
        {
            var accessPointComposition = GetAccessPointSelectionComposition(model);

            return UserSelectionStructureHelper.GetChildString(model, accessPointComposition, "RCoaxApLpCableLength");
        }

        /// <summary>
        ///     Returns the RCoax option of the RCoaxBushingAntennaCableLength
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the rCoaxBushingAntennaCableLength</returns>
        public static UserSelectionConfiguratorOptionalString GetRCoaxBushingAntennaCableLengthOption(this IGraph model)
        {
            var accessPointComposition = GetAccessPointSelectionComposition(model);

            return UserSelectionStructureHelper.GetChildString(model, accessPointComposition, "RCoaxBushingAntennaCableLength");
        }

        /// <summary>
        ///     Returns the RCoax option of the rCoaxCabinetBushing
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalBool containing the RCoaxCabinetBushing</returns>
        public static UserSelectionConfiguratorOptionalBool GetRCoaxCabinetBushingOption(this IGraph model)
        {
            var accessPointComposition = GetAccessPointSelectionComposition(model);

            return UserSelectionStructureHelper.GetChildBool(model, accessPointComposition, "RCoaxCabinetBushing");
        }

        /// <summary>
        ///     Returns the RCoax option of the rCoaxClipDistance
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalInt containing the rCoaxClipDistance</returns>
        public static UserSelectionConfiguratorOptionalInt GetRCoaxClipDistanceOption(this IGraph model)
        {
            // Returns null explicitly when the access point selector composition is absent.
            var accessPointComposition = GetAccessPointSelectionComposition(model);

            return null == accessPointComposition ? null : UserSelectionStructureHelper.GetChildInt(model, accessPointComposition, "RCoaxClipDistance");
        }

        /// <summary>
        ///     Returns the RCoax option of the rCoaxCountApText
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the rCoaxCountApText</returns>
        public static UserSelectionConfiguratorOptionalString GetRCoaxCountApTextOption(this IGraph model)
        {
            var accessPointComposition = GetAccessPointSelectionComposition(model);

            return UserSelectionStructureHelper.GetChildString(model, accessPointComposition, "RCoaxCountApText");
        }

        /// <summary>
        ///     Returns the RCoax option of the rCoaxFrequency
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the rCoaxFrequency</returns>
        public static UserSelectionConfiguratorOptionalString GetRCoaxFrequencyOption(this IGraph model)
        {
            var accessPointComposition = GetAccessPointSelectionComposition(model);

            return UserSelectionStructureHelper.GetChildString(model, accessPointComposition, "RCoaxFrequency");
        }

        /// <summary>
        ///     Returns the RCoax option of the rCoaxInjectPosition
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the rCoaxInjectPosition</returns>
        public static UserSelectionConfiguratorOptionalString GetRCoaxInjectPositionOption(this IGraph model)
        {
            var accessPointComposition = GetAccessPointSelectionComposition(model);

            return UserSelectionStructureHelper.GetChildString(model, accessPointComposition, "RCoaxInjectPosition");
        }

        /// <summary>
        ///     Returns the RCoax option of the internal texts
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <param name="internalTexts">internal texts string tp get the right text</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the requested info</returns>
        public static UserSelectionConfiguratorOptionalString GetRCoaxInternalTextOption(IGraph model, string internalTexts)
        {
            // Only "Ap", "Bushing" and "Lp" are recognized, and the match is case-sensitive. Any
            // other key returns null.
            var accessPointComposition = GetAccessPointSelectionComposition(model);

            switch (internalTexts)
            {
                case "Ap":
                    return UserSelectionStructureHelper.GetChildString(model, accessPointComposition, "RCoaxInternalTextFromAp");
                case "Bushing":
                    return UserSelectionStructureHelper.GetChildString(model, accessPointComposition, "RCoaxInternalTextFromBushing");
                case "Lp":
                    return UserSelectionStructureHelper.GetChildString(model, accessPointComposition, "RCoaxInternalTextFromLp");
                default:
                    return null;
            }
        }

        /// <summary>
        ///     Returns the RCoax option of the RCoaxIsPlacedOutside
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalBool containing the RCoaxIsPlacedOutside</returns>
        public static UserSelectionConfiguratorOptionalBool GetRCoaxIsPlacedOutsideOption(this IGraph model)
        {
            var accessPointComposition = GetAccessPointSelectionComposition(model);

            return UserSelectionStructureHelper.GetChildBool(model, accessPointComposition, "RCoaxIsPlacedOutside");
        }

        /// <summary>
        ///     Returns the RCoax option of the rCoaxLength
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalInt containing the rCoaxLength</returns>
        public static UserSelectionConfiguratorOptionalInt GetRCoaxLengthOption(this IGraph model)
        {
            // Returns null when the access point selector is absent.
            var accessPointComposition = GetAccessPointSelectionComposition(model);

            return null == accessPointComposition ? null : UserSelectionStructureHelper.GetChildInt(model, accessPointComposition, "RCoaxLength");
        }

        /// <summary>
        ///     Returns the RCoax option of the rCoaxLpAntennaCableLength
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the rCoaxLpAntennaCableLength</returns>
        public static UserSelectionConfiguratorOptionalString GetRCoaxLpAntennaCableLengthOption(this IGraph model)
        {
            var accessPointComposition = GetAccessPointSelectionComposition(model);

            return UserSelectionStructureHelper.GetChildString(model, accessPointComposition, "RCoaxLpAntennaCableLength");
        }

        /// <summary>
        ///     Returns the RCoax option of the rCoaxPowerSplitterInformation
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the rCoaxPowerSplitterInformation</returns>
        public static UserSelectionConfiguratorOptionalString GetRCoaxPowerSplitterInformationOption(this IGraph model)
        {
            var accessPointComposition = GetAccessPointSelectionComposition(model);

            return UserSelectionStructureHelper.GetChildString(model, accessPointComposition, "RCoaxPowerSplitterInformation");
        }

        /// <summary>
        ///     Returns the RCoax option of the rCoaxRecommendedClips
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalBool containing the rCoaxRecommendedClips</returns>
        public static UserSelectionConfiguratorOptionalBool GetRCoaxRecommendedClipsOption(this IGraph model)
        {
            // Note that the child is named RCoaxRecommendedClipsOption, with the suffix.
            var accessPointComposition = GetAccessPointSelectionComposition(model);

            return null == accessPointComposition ? null : UserSelectionStructureHelper.GetChildBool(model, accessPointComposition, "RCoaxRecommendedClipsOption");
        }

        /// <summary>
        ///     Returns the RCoax option of the RCoaxSegmentCount
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalInt containing the RCoaxSegmentCount</returns>
        public static UserSelectionConfiguratorOptionalInt GetRCoaxSegmentCountOption(this IGraph model)
        {
            var accessPointComposition = GetAccessPointSelectionComposition(model);

            return UserSelectionStructureHelper.GetChildInt(model, accessPointComposition, "RCoaxSegmentCount");
        }

        /// <summary>
        ///     Returns the RCoax option of the rCoaxSplitterCableLength
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the rCoaxSplitterCableLength</returns>
        public static UserSelectionConfiguratorOptionalString GetRCoaxSplitterCableLengthOption(this IGraph model)
        {
            var accessPointComposition = GetAccessPointSelectionComposition(model);

            return UserSelectionStructureHelper.GetChildString(model, accessPointComposition, "RCoaxSplitterCableLength");
        }

        /// <summary>
        ///     Returns the RCoax option of the rCoaxSsdLpCableLength
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the rCoaxSsdLpCableLength</returns>
        public static UserSelectionConfiguratorOptionalString GetRCoaxSsdLpCableLengthOption(this IGraph model)
        {
            var accessPointComposition = GetAccessPointSelectionComposition(model);

            return UserSelectionStructureHelper.GetChildString(model, accessPointComposition, "RCoaxSsdLpCableLength");
        }

        /// <summary>
        ///     Returns the option of the rCoaxStrippingToolsCount.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalInt containing the rCoaxStrippingToolsCount</returns>
        public static UserSelectionConfiguratorOptionalInt GetRCoaxStrippingToolsCountOption(IGraph model)
        {
            var accessPointComposition = GetAccessPointSelectionComposition(model);

            return UserSelectionStructureHelper.GetChildInt(model, accessPointComposition, "RCoaxStrippingToolsCount");
        }

        /// <summary>
        ///     Returns the RCoax option of the RCoaxUseSpacer
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalBool containing the RCoaxUseSpacer</returns>
        public static UserSelectionConfiguratorOptionalBool GetRCoaxUseSpacerOption(this IGraph model)
        {
            // Returns null when the access point selector is absent.
            var accessPointComposition = GetAccessPointSelectionComposition(model);

            return null == accessPointComposition ? null : UserSelectionStructureHelper.GetChildBool(model, accessPointComposition, "RCoaxUseSpacer");
        }

        /// <summary>
        ///     Returns the option for redundancy
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalBool containing the redundancy</returns>
        public static UserSelectionConfiguratorOptionalBool GetRedundancyOption(this IGraph model)
        {
            var composition = GetAccessPointSelectionComposition(model);
            return UserSelectionStructureHelper.GetChildBool(model, composition, "Redundancy");
        }

        #endregion

        /// <summary>
        ///     Gets the composition of a ResultPage by checking.
        /// </summary>
        /// <param name="model">Actual model which contains the options</param>
        /// <returns>Result page composition</returns>
        public static UserSelectionConfiguratorComposition GetResultPage(IGraph model)
        {
            return UserSelectionStructureHelper.GetPage(model, "ResultPage");
        }

        /// <summary>
        ///     Returns the option of the SfpPortFirst
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <param name="composition">Original model composition to use</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the value</returns>
        public static UserSelectionConfiguratorOptionalString GetSfpPortFirstOption(this IGraph model, UserSelectionConfiguratorComposition composition)
        {
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, composition, "SfpPortFirst");
        }

        /// <summary>
        ///     Returns the option of the SfpPortsCountOption
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <param name="composition">Original model composition to use</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the value</returns>
        public static UserSelectionConfiguratorOptionalString GetSfpPortsCountOption(this IGraph model, UserSelectionConfiguratorComposition composition)
        {
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, composition, "SfpPortsCount");
        }

        /// <summary>
        ///     Returns the option of the SfpPortSecond
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <param name="composition">Original model composition to use</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the value</returns>
        public static UserSelectionConfiguratorOptionalString GetSfpPortSecondOption(this IGraph model, UserSelectionConfiguratorComposition composition)
        {
            return (UserSelectionConfiguratorOptionalString)UserSelectionConfiguratorHelper.GetChild(model, composition, "SfpPortSecond");
        }

        /// <summary>
        ///     Returns the option for ShowRCoaxMontage
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalBool containing the ShowRCoaxMontage</returns>
        public static UserSelectionConfiguratorOptionalBool GetShowRCoaxMontageOption(this IGraph model)
        {
            var composition = GetAccessPointSelectionComposition(model);
            return UserSelectionStructureHelper.GetChildBool(model, composition, "ShowRCoaxMontage");
        }

        /// <summary>
        ///     Returns the accessories list composition of the small part List.
        /// </summary>
        /// <param name="model">Actual model which contains the small part list</param>
        /// <returns>UserSelectionConfiguratorList containing the small part list</returns>
        public static UserSelectionConfiguratorList GetSmallPartAccessoryListFromPage(IGraph model)
        {
            return UserSelectionStructureHelper.GetListOnPage(model, "AccessoryPage", "SmallPartList");
        }

        /// <summary>
        ///     Gets the composition of a SystemConfiguratorPage by checking.
        /// </summary>
        /// <param name="model">Actual model which contains the options</param>
        /// <returns>System configurator page composition</returns>
        public static UserSelectionConfiguratorComposition GetSystemConfiguratorPage(IGraph model)
        {
            return UserSelectionStructureHelper.GetPage(model, "SystemConfiguratorPage");
        }

        /// <summary>
        ///     Returns the option of the warningSegmentLength option.
        /// </summary>
        /// <param name="model">Actual model which contains the option</param>
        /// <returns>UserSelectionConfiguratorOptionalString containing the option</returns>
        public static UserSelectionConfiguratorOptionalString GetWarningSegmentLengthOption(this IGraph model)
        {
            var composition = GetAccessPointSelectionComposition(model);
            return UserSelectionStructureHelper.GetChildString(model, composition, "WarningSegmentLength");
        }

        /// <summary>
        ///     Returns if the given option belongs to the AntennaList of the avp.
        /// </summary>
        /// <param name="option">Option to check</param>
        /// <returns>
        ///     Returns true if the option belongs to the AntennaList of the avp otherwise <c>false</c>
        /// </returns>
        public static bool OptionIsAccessPointAntennaList(UserSelectionConfiguratorBusinessObject option)
        {
            return option.TreeId.Contains("AntennaList") && option.TreeId.Contains("AccessPointComposition");
        }

        /// <summary>
        ///     Returns if the given option belongs to the AntennaList of the client.
        /// </summary>
        /// <param name="option">Option to check</param>
        /// <returns>
        ///     Returns true if the option belongs to the AntennaList of the client otherwise <c>false</c>
        /// </returns>
        public static bool OptionIsClientAntennaList(UserSelectionConfiguratorBusinessObject option)
        {
            return option.TreeId.Contains("AntennaList") && option.TreeId.Contains("ClientComposition");
        }

        /// <summary>
        ///     Removes given text from existing TextInfo option.
        /// </summary>
        /// <param name="model">Actual model which contains the textInfo</param>
        /// <param name="composition">Original model composition to use</param>
        /// <param name="serviceWrapper">Service wrapper to produce the dynamic texts</param>
        /// <param name="textId">Text id from text lib</param>
        public static void RemoveInfoText(IGraph model, UserSelectionConfiguratorComposition composition, ServiceWrapper serviceWrapper, string textId)
        {
            var option = GetInfoTextOption(model, composition);

            // Nothing to remove when the option is missing, unset or empty.
            if (null == option || !option.HasValue || string.IsNullOrEmpty(option.Value))
            {
                return;
            }

            // The split uses StringSplitOptions.None, so empty lines are kept and written back.
            // Every occurrence of the text is dropped, not just the first one.
            var oldOptions = option.Value.Split(new[] { " \r\n " }, StringSplitOptions.None).Where(x => x != serviceWrapper.TextAppComponent.GetText(textId)).ToList();

            // If no lines remain, the value is cleared rather than set to an empty string, so
            // HasValue becomes false again.
            if (!oldOptions.Any())
            {
                option.ClearValue();
                return;
            }

            option.Value = string.Join(" \r\n ", oldOptions);
        }

        /// <summary>
        ///     Reset the composition of the selection.
        /// </summary>
        /// <param name="model">GraphModel to reset</param>
        /// <param name="modelInitializer">IModelInitializer to use for reset</param>
        /// <param name="composition">Start composition</param>
        public static void ResetComposition(IGraph model, IModelInitializer modelInitializer, UserSelectionConfiguratorComposition composition)
        {
            UserSelectionConfiguratorHelper.GetChildren(model, composition).ForEach(child => { modelInitializer.ClearSelection(model, child); });
        }

        /// <summary>
        /// Writes the accessories into the list from its first element onward. The list is expected
        /// to hold at least as many elements as there are accessories; any surplus elements keep
        /// their values.
        /// </summary>
        private static void SetAccessories(IGraph model, UserSelectionConfiguratorList accessoryList, List<Tuple<string, int>> accessoriesAsList)
        {
            var elementList = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, accessoryList).ToList();
            for (var i = 0; i < accessoriesAsList.Count; i++)
            {
                var mlfbOption = GetAccessoryMlfbOption(model, elementList[i]);
                var countOption = GetAccessoryCountOption(model, elementList[i]);
                mlfbOption.Value = accessoriesAsList[i].Item1;
                countOption.Value = accessoriesAsList[i].Item2;
            }
        }

        /// <summary>
        ///     Sets the accessories to a specific page based on accessory list.
        /// </summary>
        /// <param name="core">Core for creation of new elements</param>
        /// <param name="model">Actual model which contains the configLine</param>
        /// <param name="parent">Parent composition of the accessory list</param>
        /// <param name="accessories">The accessories to add</param>
        public static void SetAccessories(IUserSelectionConfiguratorCore core, IGraph model, UserSelectionConfiguratorComposition parent, IEnumerable<Tuple<string, int>> accessories)
        {
            // Replaces the whole list: every existing element is removed, and then one element per
            // accessory is created and filled in order.
            var accessoryList = GetAccessoryList(model, parent);

            var orderedChilren = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, accessoryList);

            // The children are copied to a list before removal so that the enumeration is not
            // walked while RemoveListElement changes the underlying list.
            foreach (var child in orderedChilren.ToList())
            {
                core.RemoveListElement(child);
            }

            // An empty accessories sequence leaves the list with no elements at all.
            var accessoriesAsList = accessories.ToList();
            for (var i = 0; i < accessoriesAsList.Count; i++)
            {
                core.AddNewListElement(accessoryList);
            }

            // Runs after the removals and additions, so that index i of the ordered children lines
            // up with accessory i.
            SetAccessories(model, accessoryList, accessoriesAsList);
        }

        /// <summary>
        ///     Transfers the antenna options from one antenna composition to another.
        /// </summary>
        /// <param name="newModel">Model which will be set</param>
        /// <param name="newAntennaElement">Antenna list element where options will be set</param>
        /// <param name="actualModel">Model which contains the options</param>
        /// <param name="actualAntennaElement">Antenna list element where options will be get from</param>
        public static void SetAntennaAccessoryValues(IGraph newModel, UserSelectionConfiguratorComposition newAntennaElement, IGraph actualModel, UserSelectionConfiguratorComposition actualAntennaElement)
        {
            #region cabinetRouting

            // When actualAntennaElement is null, GetClientCabinetBushingOption returns null, and
            // the HasValue check below needs a non-null option.
            var clientCabinetBushingOption = GetClientCabinetBushingOption(actualModel, actualAntennaElement);
            var newClientCabinetBushingOption = GetClientCabinetBushingOption(newModel, newAntennaElement);

            if (!newClientCabinetBushingOption.HasValue && clientCabinetBushingOption.HasValue)
            {
                newClientCabinetBushingOption.Value = clientCabinetBushingOption.Value;
            }

            var clientIsPlacedOutsideOption = GetClientIsPlacedOutsideOption(actualModel, actualAntennaElement);
            var newClientIsPlacedOutsideOption = GetClientIsPlacedOutsideOption(newModel, newAntennaElement);

            if (!newClientIsPlacedOutsideOption.HasValue && clientIsPlacedOutsideOption.HasValue)
            {
                newClientIsPlacedOutsideOption.Value = clientIsPlacedOutsideOption.Value;
            }

            var clientAntennaCableLengthOption = GetClientAntennaCableLengthOption(actualModel, actualAntennaElement);
            var newClientAntennaCableLengthOption = GetClientAntennaCableLengthOption(newModel, newAntennaElement);

            if (!newClientAntennaCableLengthOption.HasValue && clientAntennaCableLengthOption.HasValue)
            {
                newClientAntennaCableLengthOption.Value = clientAntennaCableLengthOption.Value;
            }

            var clientBushingAntennaCableLengthOption = GetClientBushingAntennaCableLengthOption(actualModel, actualAntennaElement);
            var newClientBushingAntennaCableLengthOption = GetClientBushingAntennaCableLengthOption(newModel, newAntennaElement);

            if (!newClientBushingAntennaCableLengthOption.HasValue && clientBushingAntennaCableLengthOption.HasValue)
            {
                newClientBushingAntennaCableLengthOption.Value = clientBushingAntennaCableLengthOption.Value;
            }

            var clientCabinetBushingLpCableLengthOption = GetClientCabinetBushingLpCableLengthOption(actualModel, actualAntennaElement);
            var newClientCabinetBushingLpCableLengthOption = GetClientCabinetBushingLpCableLengthOption(newModel, newAntennaElement);

            if (!newClientCabinetBushingLpCableLengthOption.HasValue && clientCabinetBushingLpCableLengthOption.HasValue)
            {
                newClientCabinetBushingLpCableLengthOption.Value = clientCabinetBushingLpCableLengthOption.Value;
            }

            var clientLpAntennaCableLengthOption = GetClientLpAntennaCableLengthOption(actualModel, actualAntennaElement);
            var newClientLpAntennaCableLengthOption = GetClientLpAntennaCableLengthOption(newModel, newAntennaElement);

            if (!newClientLpAntennaCableLengthOption.HasValue && clientLpAntennaCableLengthOption.HasValue)
            {
                newClientLpAntennaCableLengthOption.Value = clientLpAntennaCableLengthOption.Value;
            }

            var clientBushingCableLengthOption = GetClientBushingCableLengthOption(actualModel, actualAntennaElement);
            var newClientBushingCableLengthOption = GetClientBushingCableLengthOption(newModel, newAntennaElement);

            if (!newClientBushingCableLengthOption.HasValue && clientBushingCableLengthOption.HasValue)
            {
                newClientBushingCableLengthOption.Value = clientBushingCableLengthOption.Value;
            }

            var clientLpCableLengthOption = GetClientLpCableLengthOption(actualModel, actualAntennaElement);
            var newClientLpCableLengthOption = GetClientLpCableLengthOption(newModel, newAntennaElement);

            if (!newClientLpCableLengthOption.HasValue && clientLpCableLengthOption.HasValue)
            {
                newClientLpCableLengthOption.Value = clientLpCableLengthOption.Value;
            }

            #endregion
        }

        #endregion

        #region DevicePart

        /// <summary>
        ///     Transfers the device options from one device composition to another.
        /// </summary>
        /// <param name="newDeviceModel">Model which will be set</param>
        /// <param name="actualModel">Model which contains the options</param>
        /// <param name="isAccessPoint">True if the accessories should be for AccessPoint</param>
        public static void SetDeviceAccessoryValues(IGraph newDeviceModel, IGraph actualModel, bool isAccessPoint)
        {
            var actualDeviceComposition = isAccessPoint ? GetAccessPointSelectionComposition(actualModel) : GetClientSelectionComposition(actualModel);

            var newPageComposition = GetDevicePage(newDeviceModel);
            var newDeviceComposition = GetDeviceComposition(newDeviceModel, newPageComposition);

            // Returns without changes if either side is missing, for example when the device
            // configurator page or the device page is absent.
            if (null == actualDeviceComposition || null == newDeviceComposition)
            {
                return;
            }

            var actualDevicePlugOption = GetDevicePlugOption(actualModel, actualDeviceComposition);
            var newDevicePlugOption = GetDevicePlugOption(newDeviceModel, newDeviceComposition);

            // DevicePlug overwrites any value in the new model whenever the source has one. The
            // options below are only filled in where the new model has no value yet.
            if (actualDevicePlugOption.HasValue)
            {
                newDevicePlugOption.Value = actualDevicePlugOption.Value;
            }

            var actualKeyPlugOption = GetKeyPlugOption(actualModel, actualDeviceComposition);
            var newKeyPlugOption = GetKeyPlugOption(newDeviceModel, newDeviceComposition);

            if (!newKeyPlugOption.HasValue && actualKeyPlugOption.HasValue)
            {
                newKeyPlugOption.Value = actualKeyPlugOption.Value;
            }

            var actualMontageKitOption = GetMontageKitOption(actualModel, actualDeviceComposition);
            var newMontageKitOption = GetMontageKitOption(newDeviceModel, newDeviceComposition);

            if (!newMontageKitOption.HasValue && actualMontageKitOption.HasValue)
            {
                newMontageKitOption.Value = actualMontageKitOption.Value;
            }

            var actualSfpPortFirstOption = GetSfpPortFirstOption(actualModel, actualDeviceComposition);
            var newSfpPortFirstOption = GetSfpPortFirstOption(newDeviceModel, newDeviceComposition);

            if (!newSfpPortFirstOption.HasValue && actualSfpPortFirstOption.HasValue)
            {
                newSfpPortFirstOption.Value = actualSfpPortFirstOption.Value;
            }

            var actualSfpPortSecondOption = GetSfpPortSecondOption(actualModel, actualDeviceComposition);
            var newSfpPortSecondOption = GetSfpPortSecondOption(newDeviceModel, newDeviceComposition);

            if (!newSfpPortSecondOption.HasValue && actualSfpPortSecondOption.HasValue)
            {
                newSfpPortSecondOption.Value = actualSfpPortSecondOption.Value;
            }

            // SfpPortsCount is held as a string option, so the value is copied as text.
            var actualSfpPortCountOption = GetSfpPortsCountOption(actualModel, actualDeviceComposition);
            var newSfpPortCountOption = GetSfpPortsCountOption(newDeviceModel, newDeviceComposition);

            if (!newSfpPortCountOption.HasValue && actualSfpPortCountOption.HasValue)
            {
                newSfpPortCountOption.Value = actualSfpPortCountOption.Value;
            }
        }

        #endregion

        #region Other

        /// <summary>
        ///     Add or set new text lines to the text info option.
        /// </summary>
        /// <param name="model">Actual model which contains the textInfo</param>
        /// <param name="composition">Original model composition to use</param>
        /// <param name="serviceWrapper">Service wrapper to produce the dynamic texts</param>
        /// <param name="textIds">List of text ids from text lib</param>
        public static void SetNewInfoText(this IGraph model, UserSelectionConfiguratorComposition composition, ServiceWrapper serviceWrapper, IEnumerable<string> textIds)
        {
            var option = GetInfoTextOption(model, composition);
            if (option == null)
            {
                return;
            }

            // The old value is cleared before the new one is assigned. An empty textIds sequence
            // therefore ends with the value set to an empty string, not with no value.
            if (option.HasValue)
            {
                option.ClearValue();
            }

            option.Value = string.Join(" \r\n ", textIds.Select(textId => serviceWrapper.TextAppComponent.GetText(textId)));
        }
    }

    #endregion
}
