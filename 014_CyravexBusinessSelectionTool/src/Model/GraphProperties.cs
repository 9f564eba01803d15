using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cyravex.ComponentModel;
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Model
{
	/// <summary>
	/// Holds only string keys and limits for stored graph properties; renaming a value changes
	/// which stored property is read or written.
	/// </summary>
	public struct GraphProperties
	{
		public const string AutomationMlId = "AutomationMlId";
		public const string AutomationMlIoSystemId = "AutomationMlIoSystemId";
		public const string AutomationMlNodeId = "AutomationMlNodeId";
		public const string AutomationMlPortId = "AutomationMlPortId";
		public const string AutomationMlCommunicationInterfaceId = "AutomationMlCommunicationInterfaceId";
		public const string AutomationMlGsdDeviceTypeIdentifier = "AutomationMlGsdDeviceTypeIdentifier";
		public const string AutomationMlGsdRackTypeIdentifier = "AutomationMlGsdRackTypeIdentifier";
		public const string AutomationMlGsdHeadModuleIdentifier = "AutomationMlGsdHeadModuleIdentifier";
		public const string AutomationMlGsdHeadModuleName = "AutomationMlGsdHeadModuleName";
		public const string AutomationMlGsdHeadModuleTypeName = "AutomationMlGsdHeadModuleTypeName";
		
		/// <summary>
		/// Same text as Device.Dc24VoltNetworkErrorStatus and Network.Dc24VoltNetworkErrorStatus,
		/// so all three address one stored property.
		/// </summary>
		private const string Dc24VoltErrorStatus = "Dc24VoltNetworkErrorStatus";
		/// <summary>
		/// Same text as Device.Dc24VoltNetworkErrorTextIds and Network.Dc24VoltNetworkErrorTextIds.
		/// </summary>
		private const string Cc24VoltErrorText = "Dc24VoltNetworkErrorText";
		public const string EditSumPrice = "EditSumPrice";
		public const string Editor = "Editor";
		public const string ItemNotes = "ItemNotes";
		/// <summary>
		/// The underscore is part of the key, so it must be kept.
		/// </summary>
		public const string FrontConnectorSystemCabling = "FrontConnector_SystemCabling";

		public struct Rack
		{
			public const string SlotNames = "SlotNames";
			public const string SlotDistance = "SlotDistance";

			public struct RackType
			{
				public const string Key = "RackType";

				public const string Central = "Central";

				public const string Default = "Default";

				public const string Extension = "Extension";

				/// <summary>
				/// Default is not yielded, so callers listing rack types get only Central, then
				/// Extension, in that order.
				/// </summary>
				public static IEnumerable<string> GetRackTypes()
				{
					yield return Central;
					yield return Extension;
				}
			}
		}

		public struct AccessoryModule
		{
			/// <summary>
			/// Accessory - Specifies if g_ will be saved for an accessory
			/// </summary>
			public const string SaveGraphPathValues = "SaveGraphPathValues";
		}

		public struct AccessorySubGroup
		{
			public const string CatalogText = "CatalogText";

			public const string IsAccessoryGroup = "IsAccessoryGroup";
		}

		public struct Article
		{
			/// <summary>
			/// ArticleNumber - Flags that the mlfb has been changed by wizards (special module at nonfactory installed position)
			/// </summary>
			public const string ConfiguredMlfb = "ConfiguredMlfb";

			/// <summary>
			/// ArticleNumber - Flag to indicate if a mlfb was changed after the last calculation
			/// </summary>
			public const string MlfbChanged = "MlfbChanged";

			/// <summary>
			/// ArticleNumber, Cable - Current consumption value of the article;
			/// Cable is different, it is not stored by the data import
			/// but calculated from PHYSICALDATAPAIRS.Industrial. ...
			/// </summary>
			public const string CurrentConsumption = "CurrentConsumption";

			/// <summary>
			/// ArticleNumber ~ CurrentConsumption = Max, ArticleCable - Current consumption value of the article
			/// </summary> 
			public const string CurrentConsumptionMax = "CurrentConsumptionMax";

			/// <summary>
			/// ArticleNumber, Cable - Indicates that the cable was created by the sizer
			/// </summary>
			public const string CreatedBySizer = "CreatedBySizer";


		}

		public struct ArticleContainer
		{
			/// <summary>
			/// Its values come from ContainerTypes, while SingleArticlesType and
			/// OrderCountChangesType use different spellings and are separate strings.
			/// </summary>
			public const string ContainerType = "ContainerType";

			public const string IsOrder = "IsOrder";

			public const string SingleArticlesType = "Single_Network_Articles";

			public const string OrderCountChangesType = "Order_Count_Changes";

			public struct ContainerTypes
			{
				public const string NetworkArticle = "NetworkArticle";

				public const string OrderCountChanges = "OrderCountChanges";

				public const string SingleArticles = "SingleArticles";

				public const string OptimizedArticles = "OptimizedArticles";
			}
		}

		public struct CartItem
		{
			public const string Count = "Count";
		}

		public struct ConfigurationOption
		{
			// see AdHocCatalogLayer
			public const string Sort = "Sort";

			public const string Selected = "Selected";
		}

		public struct ConnectableArticle
		{
			public const string Ports = "Ports";
		}

		public struct Connection
		{
			/// <summary>
			/// Specifies if the v24 calculation was done for this connection
			/// </summary>
			public const string AutoGenerate = "AutoGenerate";

			public const string ConnectionType = "ConnectionType";

			public const string DisplayName = "DisplayName";

			/// <summary>
			/// Current target for Connections (edges), needed because we are no longer tracking the source and target rack.
			/// so the connection with the same id can be between two devices, so we need a way to change the target for
			/// different edges of the same connection.
			/// </summary>
			public const string SubSourceId = "SubSourceId";
			/// <summary>
			/// Pairs with SubSourceId so each edge of a shared connection can carry its own
			/// endpoints.
			/// </summary>
			public const string SubTargetId = "SubTargetId";
		}

		public struct Device
		{
			public const string ReferenceId = "ReferenceId";

			/// <summary>
			/// Same text as Article.CreatedBySizer, so both read the same stored property.
			/// </summary>
			public const string CreatedBySizer = "CreatedBySizer";

			public const string SizerConfiguration = "SizerConfiguration";

			public const string Dc24VoltNetworkErrorStatus = "Dc24VoltNetworkErrorStatus";

			/// <summary>
			/// The constant name ends in Ids, but the stored key is "Dc24VoltNetworkErrorText".
			/// </summary>
			public const string Dc24VoltNetworkErrorTextIds = "Dc24VoltNetworkErrorText";

			public const string ModifiedPeakCurrent = "ModifiedPeakCurrent";

			public const string Locked = "Locked";


			public const string ModifiedRatedCurrent = "ModifiedRatedCurrent";

			/// <summary>
			/// Contains the id of an <see cref="LogicalSelector.DeviceType"/>
			/// </summary>
			public const string DeviceTypeId = "DeviceTypeId";

			public const string IsOrder = "IsOrder";

			public const string DefaultSlotSelection = "DefaultSlotSelection";

			public const string FallbackDefaultSlotSelection = "FallbackDefaultSlotSelection";

			public const string LogicalNetworkPlacement = "LogicalNetworkPlacement";

			/// <summary>
			/// Represents the position of the item in the plant network.
			/// </summary>
			public const string LogicalNetworkX = "LogicalNetworkX";

			/// <summary>
			/// Represents the position of the item in the plant network.
			/// </summary>
			public const string LogicalNetworkY = "LogicalNetworkY";

			public const string LogicalNetworkZ = "LogicalNetworkZ";

			public const string LogicalNetworkVisibility = "LogicalNetworkVisibility";

			public const string PhysicalNetworkPlacement = "PhysicalNetworkPlacement";

			public const string PhysicalNetworkX = "PhysicalNetworkX";

			public const string PhysicalNetworkY = "PhysicalNetworkY";

			public const string PhysicalNetworkZ = "PhysicalNetworkZ";

			public const string PhysicalNetworkVisibility = "PhysicalNetworkVisibility";

			/// <summary>
			/// The DC 24 V keys drop the "Network" part, so they equal Dc24VoltPrefix plus a
			/// postfix, for example "Dc24Volt" + "X" = "Dc24VoltX".
			/// </summary>
			public const string Dc24VoltNetworkPlacement = "Dc24VoltPlacement";

			public const string Dc24VoltNetworkX = "Dc24VoltX";

			public const string Dc24VoltNetworkY = "Dc24VoltY";

			public const string Dc24VoltNetworkZ = "Dc24VoltZ";

			public const string Dc24VoltNetworkVisibility = "Dc24VoltVisibility";

			/// <summary>
			/// A prefix plus a postfix rebuilds the keys above, for example "LogicalNetwork" +
			/// "Placement" = "LogicalNetworkPlacement"; changing either part breaks the match with
			/// the stored keys.
			/// </summary>
			public const string LogicalNetworkPrefix = "LogicalNetwork";
			public const string PhysicalNetworkPrefix = "PhysicalNetwork";
			public const string Dc24VoltPrefix = "Dc24Volt";
			public const string PlacementPostfix = "Placement";
			public const string VisibilityPostfix = "Visibility";
			public const string XPostfix = "X";
			public const string YPostfix = "Y";
			public const string ZPostfix = "Z";
			/// <summary>
			/// Width and Height have no matching full key in this struct.
			/// </summary>
			public const string WidthPostfix = "Width";
			public const string HeightPostfix = "Height";
		}

		public struct DeviceFamily
		{
			public struct Keys
			{
				public const string CanNotBeCreatedAsDevice = "CanNotBeCreatedAsDevice";

				public const string NeedArticleForDeviceCreation = "NeedArticleForDeviceCreation";

				/// <summary>
				/// Indicates that only unplugged articles are allowed for their related networking network interface
				/// </summary>
				public const string UseUnpluggedArticlesForNetworking = "UseUnpluggedArticlesForNetworking";

				public const string ConfigurationWizardFileName = "ConfigurationWizardFileName";

				public const string ArticleSelectorDescription = "ArticleSelectorDescription";
				public const string ArticleSelectorDescriptionCaption = "ArticleSelectorDescriptionCaption";
				public const string AccessoryImage = "AccessoryImage";

				/// <summary>
				/// Used to indicate that the Assistant is not available for this device family type
				/// </summary>
				public const string IsAssistantDisabled = "IsAssistantDisabled";

				// Artikelselektor

				/// <summary>
				/// The Filter Type defines how the filter is constructed.
				/// Currently the following Types are available:
				/// 
				/// <list type="bullet">
				/// 
				/// <listheader>
				/// <description>Value</description>
				/// <description>Remarks</description>
				/// </listheader>
				/// 
				/// <item>
				/// <description>FitlerByProperty</description>
				/// <description>
				/// The articles of a device family will be filered by a certain value of the Key <see cref="FilterName"/>
				/// </description>
				/// </item>
				/// <item>
				/// <description>Code</description>
				/// <description>
				/// The filter is constructed within the code, the corresponding
				/// </description>
				/// </item>
				/// 
				/// <item>
				/// <description>New</description>
				/// <description>
				/// Something completly new
				/// </description>
				/// </item>
				/// 
				/// </list>
				/// </summary>
				public const string FilterType = "FilterType";

				/// <summary>
				/// The Filter Name that is used to construct the filter
				/// </summary>
				public const string FilterName = "FilterName";

				/// <summary>
				/// Specifies if the DeviceFamily is used for comparison
				/// </summary>
				public const string Compareable = "Compareable";

				/// <summary>
				/// The stored key is "DataSource", not the constant name.
				/// </summary>
				public const string FilterDataSource = "DataSource";

				// Device Selector
				public const string FilterVisualizationStyle = "FilterVisualizationStyle";
			}

			public struct Values
			{
				public const string False = "False";
				public const string True = "True";
				public const string Assistant = "Assistant";
				public const string DeviceType = "DeviceType";
			}
		}

		public struct Edge
		{
			public const string RackPositionInDevice = "RackPositionInDevice";
		}

		public struct EndToConnectorConnection
		{
			public const string Port = "Port";
		}

		public struct Identifiable
		{
			public const string CreationTime = "CreationTime";

			public const string LastWriteTime = "LastWriteTime";

			/// <summary>
			/// Number of this item in the shopping cart.
			/// This property is ONLY used for transforming the shopping cart to an order delta graph and future calculations of order delta graphs.
			/// The shopping cart calculation itself uses the <see cref="CartItem.Count"/> of the <see cref="CartItem"/> class! (calculation can contain more than one mlfb-encasulating items)
			/// </summary>
			public const string OrderCount = "OrderCount";

			/// <summary>
			/// The stored key differs from the constant name.
			/// </summary>
			public const string AcknowledgedKey = "AcknowledgedInfoRuleConstraintViolations";
		}

		public struct Miscellaneous
		{
			/// <summary>
			/// RegEx pattern which is used to match the Bezeichnung string for the Z-List, if the group or category (corresponding uc) cannot be found
			/// </summary>
			public const string ZOptionTextRegexPattern = "ZOptionTextRegexPattern";
		}

		public struct Name
		{
			public const string PropertyKey = "Name";

			/// <summary>
			/// A name holds 1 to 80 characters; TextEnding is a single ellipsis character.
			/// </summary>
			public const int MaxLength = 80;

			public const int MinLength = 1;

			public const string TextEnding = "…";
		}

		public struct Network
		{
			public const string NetworkType = "NetworkType";
			/// <summary>
			/// NetworkingPositionPrefix + YPostfix gives "NetworkingPositionY", the same key as
			/// NetworkingPositionY.
			/// </summary>
			public const string NetworkingPositionPrefix = "NetworkingPosition";
			public const string NetworkingPositionY = "NetworkingPositionY";
			public const string NetworkingPositionZ = "NetworkingPositionZ";
			public const string NetworkingVisibility = "NetworkingVisibility";
			public const string YPostfix = "Y";
			public const string ZPostfix = "Z";
			public const string Dc24VoltNetworkErrorStatus = "Dc24VoltNetworkErrorStatus";
			public const string Dc24VoltNetworkErrorTextIds = "Dc24VoltNetworkErrorText";
		}



		public struct NetworkInterface
		{
			/// <summary>
			/// Can store additional network informations which can't be represented by the IPv4 address and the subnet mask.
			/// This value will NOT appear in reports and is only for storing data (e.g. WLAN init strategy).
			/// </summary>
			public const string AdditionalNetworkInformation = "AdditionalNetworkInformation";

			/// <summary>
			/// Specifies the IP address.
			/// </summary>
			public const string Address = "Address";

			/// <summary>
			/// Is this interface (port) a virtual (not physically existing) port.
			/// The main interface of a PLC can't be virtual even if this property exists and is true.
			/// </summary>
			public const string IsVirtual = "IsVirtual";

			/// <summary>
			/// Should this interface (port) be treated as an io-device?
			/// This is only relevant when creating a plant network as depended by the chosen 'io device' rule.
			/// </summary>
			public const string IsIoDevice = "IsIoDevice";

			public const string NetworkingPlacement = "NetworkingPlacement";

			/// <summary>
			/// Position in the network
			/// </summary>
			public const string NetworkingPositionX = "NetworkingPositionX";

			/// <summary>
			/// Position in the network
			/// </summary>
			public const string NetworkingPositionY = "NetworkingPositionY";

			/// <summary>
			/// Position in the network
			/// </summary>
			public const string NetworkingPositionZ = "NetworkingPositionZ";

			/// <summary>
			/// Shows if and how Network should be included in reports
			/// </summary>
			public const string NetworkingVisibility = "NetworkingVisibility";

			/// <summary>
			/// Specifies the position of the interface in its article.
			/// </summary>
			public const string PositionInArticle = "PositionInArticle";

			/// <summary>
			/// Specifies the running mode (values: master, slave) of the network interface.
			/// </summary>
			public const string RunningMode = "RunningMode";

			/// <summary>
			/// Specifies the subnet mask.
			/// </summary>
			public const string SubnetMask = "SubnetMask";

			/// <summary>
			/// Specifies if the article was added automatically to the solution by the interface autorule.
			/// If this property does not exist, the order data contain two articles for this automatically created interface.
			/// In past these properties did always exist. But this changed when a datachange introduced this case where the
			/// properties did not exist.
			/// </summary>
			public const string CreatedByAutoRule = "CreatedByAutoRule";

			/// <summary>
			/// Specifies the amount of undefined ports which this interface has
			/// </summary>
			public const string UndefinedPortsCount = "UndefinedPortsCount";




			/// <summary>
			/// Does this network interface (port) have the ability to be the master of a network (e.g. Profibus DP)?
			/// </summary>
			public const string CanBeMaster = "CanBeMaster";

			public const string Dc24VoltInterfaceType = "Dc24VoltInterfaceType";

			public struct Values
			{
				public const string Dc24Volt1L = "Dc24Volt1L";

				public const string Dc24Volt2L = "Dc24Volt2L";

				public const string Dc24VoltPowerSupply = "Dc24VoltPowerSupply";

				public const string Dc24VoltRedundancy = "Dc24VoltRedundancy";
			}

		}

		public struct Node
		{
			public const string UserSelections = "UserSelections";
		}

		public struct OrderDelta
		{
			/// <summary>
			/// Specifies if the order delta was saved explicitly to .g file
			/// </summary>
			public const string IsOrder = "IsOrder";
		}

		public struct Project
		{
			public const string Locked = "Locked";

			/// <summary>
			/// Specifies the number of devices which will be consumed in the sizer configuration.
			/// </summary>
			public const string SizerDevicesCount = "SizerDevicesCount";

			/// <summary>
			/// Specifies the current status of a sizer solution.
			/// When the status is complete all articles and connections from the sizer have been removed from the solution graph.
			/// </summary>
			public const string SizerStatus = "SizerStatus";

			public struct Values
			{
				/// <summary>
				/// Lower case, so exact string comparisons must match it.
				/// </summary>
				public const string SizerStatusCompleted = "complete";
			}
		}

		public struct SelectionOption
		{
			/// <summary>
			/// always the UC
			/// </summary>
			public const string Value = "Value";

			public const string MlfbValue = "MlfbValue";

			public const string MlfbPosition = "MlfbPosition";
		}

		public struct Slot
		{
			/// <summary>
			/// Specifies the position of the slot in its parent rack.
			/// </summary>
			public const string SlotPositionInRack = "SlotPositionInRack";

			public const string SlotTypeId = "SlotTypeId";

			/// <summary>
			/// SlotPositionInRack here and in SlotInfo use the same text, so both refer to one
			/// property.
			/// </summary>
			public const string Visible = "Visible";

			/// <summary>
			/// The stored value is "Dummy", not the constant name.
			/// </summary>
			public const string DummySlot = "Dummy";
		}

		public struct SlotInfo
		{
			public const string SlotId = "SlotId";

			public const string SlotName = "SlotName";

			public const string SlotPositionInRack = "SlotPositionInRack";
		}

		public struct Solution
		{
			public const string Version = "Version";
			/// <summary>
			/// String containing the serialized <see cref="Cyravex.Business.ValueObjects.PriceDiscountCollection"/>
			/// </summary>
			public const string PriceDiscounts = "PriceDiscounts";
		}

		public struct Wireless
		{
			public const string Ssid = "Ssid";
		}

		public struct WizardCreationMode
		{
			public const string Key = "WizardCreationMode";

			public const string PluggedModules = "PluggedModules";

			public const string ConfigurationWithArticles = "ConfigurationWithArticles";
		}
	}
}
