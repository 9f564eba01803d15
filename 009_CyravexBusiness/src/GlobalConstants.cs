/*
 * Holds string and numeric identifiers that other code refers to by name: four top-level string
 * keys, the parameter names attached to statistics events, the text ids used when sharing
 * projects, and the statistics event enumeration, whose members each carry a DescriptionAttribute
 * with a readable label. Everything here is a compile-time constant, so an assembly that uses one
 * of these values gets the literal copied into it at build time and only sees a changed value
 * after it is rebuilt. The enum members have explicit numbers, and several are marked Obsolete
 * with a message that names another member of the same enum.
 */
using System;
using System.ComponentModel;

namespace Cyravex.Business
{
    /// <summary>
    /// Provides constants shared across the application.
    /// </summary>
    public static class GlobalConstants
    {
        /// <summary>
        /// The four keys differ in case style, with "did" and "ppd" in lower case and "SSOCRED" in
        /// upper case; .NET string equality is ordinal and case-sensitive by default, so a value
        /// must be used with exactly the spelling shown.
        /// </summary>
        public const string DeviceId = "did";
        public const string PrivacyPolicyDeclined = "ppd";
        public const string SsoCred = "SSOCRED";
        public const string SsoWhatEver = "SSO_WhatEver";

        /// <summary>
        /// Names of the parameters attached to statistics events.
        /// </summary>
        public struct EventParameters
        {
            /// <summary>
            /// Every value in this struct equals its member's own name, so nameof on a member gives
            /// the same string as the constant; a new parameter that keeps this pattern needs no
            /// separate lookup. The struct holds only const members, which are reached through the
            /// type name, so an instance of it carries no data.
            /// </summary>
            public const string DeviceTypeId = "DeviceTypeId";
            public const string EghEditionName = "EghEditionName";
            /// <summary>
            /// Singular and plural keys, such as Id and Ids here or Mlfb and Mlfbs below, are
            /// separate strings that differ only by the trailing s.
            /// </summary>
            public const string Id = "Id";
            public const string Ids = "Ids";
            /// <summary>
            /// Landscape and Portrait are plain string keys like Orientation further down; nothing
            /// in this struct ties them together or limits which keys appear in one event.
            /// </summary>
            public const string Landscape = "Landscape";
            public const string Message = "Message";
            public const string Mlfb = "Mlfb";
            public const string Mlfbs = "Mlfbs";
            public const string Mode = "Mode";
            public const string NewVersion = "NewVersion";
            public const string OldVersion = "OldVersion";
            public const string Orientation = "Orientation";
            public const string Portrait = "Portrait";
            public const string Referrer = "Referrer";
            public const string Search = "Search";
            public const string SearchFilter = "SearchFilter";
            public const string SearchInput = "SearchInput";
            public const string SearchType = "SearchType";
            public const string Source = "Source";
            public const string TrackingTimeStamp = "TrackingTimeStamp";
            public const string Url = "Url";
            /// <summary>
            /// ConnectionType and Name break the alphabetical order of the members above; the
            /// declaration order of const members has no effect on their values.
            /// </summary>
            public const string ConnectionType = "ConnectionType";
            public const string Name = "Name";
        }

        /// <summary>
        /// Text ids used when sharing projects.
        /// </summary>
        public struct SharingTextIds
        {
            /// <summary>
            /// This id starts with "SGA." while the others start with "Solutions.ShareProject.",
            /// "ShareProject.Receive." or "Locked.", so the ids do not share one common prefix.
            /// </summary>
            public const string SharedProjectPostfixName = "SGA.DefaultSolutionName.Shared";
            /// <summary>
            /// Activate and Deactivate differ only in their last segment under the same
            /// "Solutions.ShareProject." prefix.
            /// </summary>
            public const string ActivateTextId = "Solutions.ShareProject.Activate";
            public const string DeactivateTextId = "Solutions.ShareProject.Deactivate";
            public const string LinkInvalidTextId = "ShareProject.Receive.LinkInvalid";
            /// <summary>
            /// Each header id in this struct is the matching message id with ".Header" appended:
            /// LinkInvalid, InvalidPassword and LinkExpired each have such a pair.
            /// </summary>
            public const string LinkInvalidHeaderTextId = "ShareProject.Receive.LinkInvalid.Header";
            /// <summary>
            /// Unlike its siblings, this value repeats the full member name, including the TextId
            /// suffix, as its last segment.
            /// </summary>
            public const string CollaborativeObjectAddedButLockedTextId = "ShareProject.Receive.CollaborativeObjectAddedButLockedTextId";
            public const string InvalidPassword = "ShareProject.Receive.InvalidPassword";
            public const string InvalidPasswordHeader = "ShareProject.Receive.InvalidPassword.Header";
            public const string LinkExpired = "ShareProject.Receive.LinkExpired";
            public const string LinkExpiredHeader = "ShareProject.Receive.LinkExpired.Header";
            /// <summary>
            /// LockedTextId is the only id under the "Locked." prefix and has no header variant.
            /// </summary>
            public const string LockedTextId = "Locked.Solution";
        }

        /// <summary>
        /// Identifiers of the statistics events.
        /// </summary>
        public enum StatisticsEventIds
        {
            /// <summary>
            /// Numbering starts at 1, so no member has the value 0; default(StatisticsEventIds)
            /// therefore holds 0, which ToString prints as "0" and Enum.IsDefined reports as
            /// undefined.
            /// </summary>
            [Description("Create - Device")]
            CreateDevice = 1,
            [Description("Create - Article")]
            CreateArticle = 2,
            [Description("Export - Mall")]
            ExportMall = 3,
            /// <summary>
            /// Values 4 to 6 are the members named in the Obsolete messages of ExportCsv, ExportPdf
            /// and ExportExcel (1000 to 1002); the two groups have different numbers and labels, so
            /// moving from one to the other needs a code change and not a cast.
            /// </summary>
            [Description("Export - Orderlist to CSV")]
            OrderListExportCsv = 4,
            [Description("Export - Orderlist to PDF")]
            OrderListExportPdf = 5,
            [Description("Export - Orderlist to Excel")]
            OrderListExportExcel = 6,
            [Description("Search - Term")]
            SearchTerm = 7,
            [Description("Select - Configuration")]
            SelectConfig = 8,
            [Description("Select - Limits")]
            SelectLimits = 9,
            [Description("Select - Orderlist")]
            SelectOrderList = 10,
            [Description("Select - Plant Configuration")]
            SelectPlantConfig = 11,
            [Description("Select - Device-Type Filter")]
            SelectDeviceTypeFilter = 12,
            [Description("Select - Slotlist")]
            SelectSlotlist = 13,
            [Description("Select - Articlelist")]
            SelectArticleList = 14,
            [Description("Select - Potential distribution")]
            SelectPotentialDistribution = 15,
            [Description("Select - Dc24 DC consumer view")]
            SelectDc24ConsumerView = 16,
            /// <summary>
            /// Obsolete without the error flag, so any use still compiles but raises a warning that
            /// shows the message SelectExternalConfig, the member with value 78; the number 17
            /// stays defined, so casts and Enum.IsDefined still accept it.
            /// </summary>
            [Obsolete("SelectExternalConfig")]
            [Description("Select - Sizer")]
            SelectSizer = 17,
            /// <summary>
            /// Handled like SelectSizer: the warning names SelectExternalConfig, and the value 18
            /// remains defined.
            /// </summary>
            [Obsolete("SelectExternalConfig")]
            [Description("Select - Dt-Config")]
            SelectDtConfig = 18,
            /// <summary>
            /// Value 19 is separate from ImportHwConfig (134) further down, and the two carry
            /// different labels.
            /// </summary>
            [Description("Select - Import HW Config")]
            SelectImportHwConfig = 19,
            [Description("Select - Export HW Config")]
            SelectExportHwConfig = 20,
            [Description("Select - Import XML")]
            SelectXmlImport = 21,
            [Description("Select - Export XML")]
            SelectXmlExport = 22,
            [Description("Select - Network View")]
            SelectNetworkView = 23,
            [Description("Select - Topology view")]
            SelectTopologyView = 24,
            [Description("Select - PDF Documentation")]
            SelectPdfDocumentation = 25,
            [Description("Select - Print")]
            SelectPrint = 26,
            [Description("Select - EditionManager")]
            SelectEditionManager = 27,
            /// <summary>
            /// Numbering jumps from 27 to 30; no member has 28 or 29, so a cast from either number
            /// gives a value that ToString prints as digits and Enum.IsDefined reports as
            /// undefined.
            /// </summary>
            [Description("Save - Project in cloud")]
            SaveProjectInCloud = 30,
            [Description("Open - SIOS url")]
            OpenSiosUrl = 31,
            [Description("Execute - Version-Update")]
            ExecuteVersionUpdate = 32,
            [Description("GUI Click - New Device - Startpage")]
            GuiClickNewDeviceStart = 33,
            [Description("Select - New Device")]
            SelectNewDevice = 34,
            [Description("GUI Click - Login - Startpage")]
            GuiClickLoginStart = 35,
            [Description("GUI Click - Logout - Startpage")]
            GuiClickLogoutStart = 36,
            [Description("Select - Login")]
            SelectLogin = 37,
            [Description("Select - Logout")]
            SelectLogout = 38,
            /// <summary>
            /// SessionEnd (39) and SessionFinish (112) are separate members with separate labels.
            /// </summary>
            [Description("Session - End")]
            SessionEnd = 39,
            [Description("Error")]
            Error = 40,
            [Description("Share - Start")]
            ShareStart = 41,
            [Description("Share - Receive")]
            ShareReceive = 42,
            [Description("Search - Click on result")]
            SearchClickOnResult = 43,
            [Description("Mobile - Orientation changed")]
            MobileOrientationChanged = 44,
            [Description("DeviceOrientation - Set inital")]
            DeviceOrientationSetInital = 45,
            [Description("Upload - Project")]
            UploadProject = 46,
            [Description("Download - Project")]
            DownloadProject = 47,
            [Description("Select - Compare")]
            SelectCompare = 48,
            [Description("InitalAppstart")]
            InitalAppstart = 49,
            [Description("Search - New Device - DeviceTypes")]
            SearchNewDeviceDeviceTypes = 50,
            [Description("Search - Select Module - Articles")]
            SearchSelectModuleArticles = 51,
            [Description("Search - Compare - Property")]
            SearchCompareProperty = 52,
            [Description("Plantconfiguration - Create Devices")]
            PlantconfigurationCreateDevices = 53,
            [Description("Plantconfiguration - Create Articles")]
            PlantconfigurationCreateArticles = 54,
            [Description("Download TST - From DeviceFamily")]
            DownloadTstFromDeviceFamily = 55,
            [Description("Download TST - From TST Compare Popup")]
            DownloadTstFromTstComparePopups = 56,
            [Description("Download TST - From Search")]
            DownloadTstFromSearch = 57,
            [Description("Select - TST Compare Popup")]
            SelectTstComparePopup = 58,
            [Description("Order - Directly")]
            OrderDirectly = 59,
            [Description("Download TST - From SizerTab")]
            DownloadTstFromSizerTab = 60,
            /// <summary>
            /// With this member, three obsolete members name SelectExternalConfig (78) in their
            /// messages: SelectSizer (17), SelectDtConfig (18) and this one (61).
            /// </summary>
            [Obsolete("SelectExternalConfig")]
            [Description("Select - 3VA configurator")]
            Select3VaConfig = 61,
            [Description("Check - Version-Update")]
            CheckVersionUpdate = 62,
            [Description("Select - Import from Simatic Selection Tool")]
            SelectSimaticSelectionToolImport = 63,
            [Description("Select - Import devices from tia file")]
            SelectDeviceImport = 64,
            [Description("Start - Open TSTcloud in Tst")]
            StartTstCloudInTst = 65,
            [Description("External configurator - Start")]
            ExternalConfigStart = 66,
            [Description("External configurator - Returns with valid values")]
            ExternalConfigReturn = 67,
            [Description("Select - export to CAx Manager")]
            SelectCaxExport = 68,
            [Description("Export - Orderlist to Mail")]
            OrderListExportMail = 69,
            [Description("Select - IPC Pro Panel Configurator")]
            SelectPanelControlConfigurator = 70,
            [Description("Change - Privacy Policy declined")]
            PrivacyPolicyDeclinedChanged = 71,
            [Description("Start - With KMAT value")]
            InitStartByKmat = 72,
            [Description("Start - Share Dialog")]
            OpenShareDialog = 73,
            [Description("Select - Sirius Overview")]
            SelectSiriusOverview = 74,
            /// <summary>
            /// Declared between 74 and 75 but valued 135; a member's position in the source does
            /// not change its number, and Enum.GetValues returns members sorted by value, so in
            /// that list it comes after ImportHwConfig (134).
            /// </summary>
            [Description("PriceRequestTimeout - Desktop")]
            PriceRequestTimeoutFromDesktop = 135,
            [Description("Select - Recommendation")]
            OpenRecommendationPopup = 75,
            [Description("Update - Connection")]
            UpdateConnection = 76,
            [Description("Create - Software device and connect")]
            CreateSoftwareConnection = 77,
            /// <summary>
            /// Value 78 is the member named in the Obsolete messages of SelectSizer, SelectDtConfig
            /// and Select3VaConfig.
            /// </summary>
            [Description("Select - External configurator")]
            SelectExternalConfig = 78,
            [Description("Price Services - Response invalid/unknown articlenumber")]
            PriceResponseInvalidArticlenumber = 79,
            [Description("Select - Export AML")]
            ExportAml = 80,
            [Description("Select - Import AML")]
            ImportAml = 81,
            [Description("Select - Sirius Plant Configuration")]
            SelectSiriusPlantConfig = 82,
            [Description("Select - IndustrialWlan System Configuration")]
            SelectIWlanPlantConfig = 83,
            /// <summary>
            /// Declared out of order: 105 here and 133 and 134 below, after which the sequence
            /// resumes at 84.
            /// </summary>
            [Description("Open - Plant configurator")]
            PlantConfiguratorOpenPlantConfigurator = 105,
            [Description("Open - File")]
            FileOpen = 133,
            [Description("Import - HW Config")]
            ImportHwConfig = 134,
            /// <summary>
            /// Counting the out-of-order 105 above, every value from 84 through 123 is used by
            /// exactly one member.
            /// </summary>
            [Description("Completed - Version-Update")]
            CompletedVersionUpdate = 84,
            [Description("Export - EGH")]
            ExportEgh = 85,
            [Description("Add - Connection")]
            AddConnection = 86,
            [Description("Save - Connection")]
            ConnectionSaved = 87,
            [Description("Mall - Login")]
            MallLogin = 88,
            [Description("Mall - Logout")]
            MallLogout = 89,
            [Description("Open - TSTcloud from version compare")]
            OpenTstCloudFromVersionCompare = 90,
            [Description("Print")]
            Print = 91,
            [Description("Print - Send PDF")]
            PrintSendPdf = 92,
            [Description("Product search - Edit product")]
            ProductSearchEditProduct = 93,
            [Description("Recommendations - Action")]
            RecommendationsAction = 94,
            [Description("Search - Input in comparer")]
            SearchInputInComparer = 95,
            [Description("Share - Project module called")]
            ShareProjectModuleCalled = 96,
            [Description("Completed - Technical compare")]
            TechnicalCompareCompleted = 97,
            [Description("Connect - Modules by drag and drop")]
            UsedDragAndDropToConnectModules = 98,
            [Description("Use - Selection tool")]
            SelectionToolUsed = 99,
            [Description("Modify - Modular device configurator")]
            MdcModified = 100,
            [Description("Select - Article selector")]
            ArticleSelectorApp = 101,
            [Description("Select - Logical network configurator")]
            ProjectModuleSelectionLogicalNetworkConfigurator = 102,
            [Description("Select - Physical network configurator")]
            ProjectModuleSelectionPhysicalNetworkConfigurator = 103,
            [Description("Select - 24 V DC configurator")]
            ProjectModuleSelectionDc24VoltConfigurator = 104,
            [Description("Select - Limits app")]
            LimitsApp = 106,
            /// <summary>
            /// The member name and the label do not match here; code that finds an event by its
            /// label must use "Create - Software connection", while CreateSoftwareConnection (77)
            /// carries a different label.
            /// </summary>
            [Description("Create - Software connection")]
            ImpactIsCreatingConnection = 107,
            [Description("Select - Direct device creator")]
            DeviceCreatorOpened = 108,
            [Description("Device - Added")]
            DeviceAdded = 109,
            [Description("Change - App list statistics setting")]
            AppListStatisticsSetting = 110,
            [Description("Save - Cloud")]
            CloudSave = 111,
            [Description("Session - Finish")]
            SessionFinish = 112,
            [Description("Device - Created")]
            DeviceCreated = 113,
            [Description("Article - Selected")]
            ArticleSelected = 114,
            [Description("Search - Products")]
            ProductsAD = 115,
            [Description("Open - Mall configurator")]
            OpenMallConfigurator = 116,
            [Description("Mall configuration - Start")]
            MallConfigurationStart = 117,
            [Description("Mall configuration - Result")]
            MallConfigurationResult = 118,
            [Description("Open - Sizer")]
            OpenSizer = 119,
            [Description("Open - Sizer with articles")]
            OpenSizerWithArticles = 120,
            [Description("Sizer configurator - Launch")]
            SizerConfigLaunch = 121,
            [Description("Export - AML for TIA Portal finished")]
            ProjectExportAmlTiaFinished = 122,
            [Description("Import - AML from TIA Portal finished")]
            ProjectImportAmlTiaFinished = 123,
            /// <summary>
            /// Numbering jumps from 123 to 130, so 124 to 129 are unassigned; 130 to 132 are
            /// declared here, 133 and 134 after PlantConfiguratorOpenPlantConfigurator, and 135 as
            /// PriceRequestTimeoutFromDesktop.
            /// </summary>
            [Description("Import - Number of devices imported from tia file")]
            ImportDevicesNumber = 130,
            [Description("Select - Module EditionsManager active")]
            SetModuleActive_EditionsManager = 131,
            [Description("Export - CRL for HW Config")]
            ExportCRL = 132,
            [Description("Duration between Request and Response")]
            DurationRequestToResponse = 666,
            /// <summary>
            /// Unknown (999) and MissingStatisticEventId (998) are ordinary members; casting an
            /// undefined number such as 28 does not turn into either of them, so any mapping to
            /// these values has to be done explicitly by the caller.
            /// </summary>
            [Description("Unknown statistics event id")]
            Unknown = 999,
            /// <summary>
            /// 998 is the fallback for a description that names no event.
            /// </summary>
            [Description("Missing statistic event id")]
            MissingStatisticEventId = 998,
            /// <summary>
            /// Values 1000 to 1004 hold obsolete members whose messages name OrderListExportPdf,
            /// OrderListExportCsv, OrderListExportExcel, SelectCompare and SelectDeviceTypeFilter;
            /// each keeps its own number, so casting 1000 yields ExportPdf and not
            /// OrderListExportPdf (5).
            /// </summary>
            [Obsolete("OrderListExportPdf")]
            [Description("Export - PDF")]
            ExportPdf = 1000,
            [Obsolete("OrderListExportCsv")]
            [Description("Export - CSV")]
            ExportCsv = 1001,
            [Obsolete("OrderListExportExcel")]
            [Description("Export - Excel")]
            ExportExcel = 1002,
            /// <summary>
            /// The label differs from that of SelectCompare (48), so a search for the label "Select
            /// - Compare" finds only 48.
            /// </summary>
            [Obsolete("SelectCompare")]
            [Description("Select - Comppare")]
            SelectComppare = 1003,
            [Obsolete("SelectDeviceTypeFilter")]
            [Description("Select - Deivce-Typpe Filter")]
            SelectDeviceTyppeFilter = 1004,
            /// <summary>
            /// From 2001 to 2014 the values run without gaps and in declaration order.
            /// </summary>
            [Description("Mall - Timeout")]
            MallTimeOut = 2001,
            [Description("Open - Additional info url")]
            OpenAddtionalUrl = 2002,
            /// <summary>
            /// OrderList (2003) is labelled "Export - Orderlist to Mall" and is a separate member,
            /// with a separate label, from ExportMall (3).
            /// </summary>
            [Description("Export - Orderlist to Mall")]
            OrderList = 2003,
            [Description("Mall - Articles not supported")]
            NotSupportedByMall = 2004,
            /// <summary>
            /// CaxExport (2005) and SelectCaxExport (68) are distinct members with different
            /// labels.
            /// </summary>
            [Description("Export - CAx")]
            CaxExport = 2005,
            /// <summary>
            /// The update members 2006 to 2008 are separate from ExecuteVersionUpdate (32),
            /// CheckVersionUpdate (62) and CompletedVersionUpdate (84).
            /// </summary>
            [Description("Update - New version found")]
            NewUpdateFound = 2006,
            [Description("Update - Failed")]
            UpdateFailed = 2007,
            [Description("Update - Updater called")]
            UpdateCalled = 2008,
            [Description("Export - Logical MLFB without price")]
            LogicalMLFBExportNoPrice = 2009,
            [Description("Export - Physical MLFB without price")]
            PhysicalMLFBExportNoPrice = 2010,
            [Description("Export - Logical MLFB with price")]
            LogicalMLFBExportWithPrice = 2011,
            [Description("Export - Physical MLFB with hardware and firmware")]
            PhysicalMLFBExportHardwareFirmware = 2012,
            [Description("Export - Devices")]
            DeviceExport = 2013,
            /// <summary>
            /// Inside this enum's declaration, the simple name Exception refers to this member
            /// rather than System.Exception; from outside, it is reached as
            /// StatisticsEventIds.Exception.
            /// </summary>
            [Description("Application - Exception")]
            Exception = 2014,
        }
    }
}
