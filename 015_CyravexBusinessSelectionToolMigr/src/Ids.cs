/*
 * Numeric identifiers used by the migration selection tool, grouped by comment sections. Most
 * members take implicit values that count up from the previous member. Explicit values at 1, 1000,
 * 2000, 3000 and 10000 restart the count.
 */
namespace Cyravex.Business.SelectionTool.Migration
{
    public enum Ids
    {
        // General
        General_Group,

        // Migration Alternatives
        MigrationAlternatives_Group = 1,
        /// <summary>
        /// Implicitly 2, following MigrationAlternatives_Group = 1; General_Group above is 0.
        /// </summary>
        MigrationOption_MigratedDeviceName,
        MigrationOption_OtherRestrictions_Group,
        MigrationOption_MaxDeviceWidth,
        MigrationOption_TemperatureMin,
        MigrationOption_TemperatureMax,
        MigrationOption_OrientationChoice,
        MigrationOption_Orientation_Horizontal,
        MigrationOption_Orientation_Vertical,

        // ET200SP Migration Alternatives
        MigrationOption_PartiallyOptimized_Group,
        /// <summary>
        /// Value 11; the partially optimized members continue through
        /// MigrationOption_PartiallyOptimized_WithoutAux = 28.
        /// </summary>
        MigrationOption_PartiallyOptimized_WithPartiallyOptimized,
        MigrationOption_PartiallyOptimized_LoadGroup,
        Migration_PartiallyOptimized_LoadGroup_1,
        Migration_PartiallyOptimized_LoadGroup_2,
        Migration_PartiallyOptimized_LoadGroup_3,
        Migration_PartiallyOptimized_LoadGroup_4,
        Migration_PartiallyOptimized_LoadGroup_5,
        MigrationOption_PartiallyOptimized_BuWithAux,
        MigrationOption_PartiallyOptimized_AnalogWithTemp,
        MigrationOption_PartiallyOptimized_ConnectionTypeDi,
        MigrationOption_PartiallyOptimized_ConnectionTypeDo,
        MigrationOption_PartiallyOptimized_ConnectionTypeAi,
        MigrationOption_PartiallyOptimized_ConnectionTypeAo,
        MigrationOption_PartiallyOptimized_ConnectionType1,
        MigrationOption_PartiallyOptimized_ConnectionType2,
        MigrationOption_PartiallyOptimized_ConnectionType3,
        MigrationOption_PartiallyOptimized_WithAux,
        MigrationOption_PartiallyOptimized_WithoutAux,

        // All Migration Alternatives
        S7300_MigrationTargetChoice,
        /// <summary>
        /// Value 30; the target choice pairs continue up to ET200MP_25MMModules_Standard = 45.
        /// </summary>
        S7300_MigrationTarget_S71500,

        S7400_MigrationTargetChoice,
        S7400_MigrationTarget_S71500,

        ET200S_MigrationTargetChoice,
        ET200S_MigrationTarget_ET200SP,
        ET200S_MigrationTarget_ET200MP,

        ET200M_MigrationTargetChoice,
        ET200M_MigrationTarget_ET200SP,
        ET200M_MigrationTarget_ET200MP,

        ET200Eco_MigrationTargetDevicesFeatureCompare,
        ET200Eco_MigrationTargetChoice,
        ET200Eco_MigrationTarget_ET200EcoPn,
        ET200Eco_MigrationTarget_ET200Al,

        ET200MP_25MMModulesChoice,
        ET200MP_25MMModules_25MM,
        ET200MP_25MMModules_Standard,

        /// <summary>
        /// Value 46, the last member before the jump; no member is defined between 47 and 999.
        /// </summary>
        MigrationAlternatives_Header,

        /// <summary>
        /// Explicit 1000, independent of the members before it.
        /// </summary>
        MigrationAlternatives_BaseChoice = 1000,

        /// <summary>
        /// Explicit 2000; the three members after it are 2001, 2002 and 2003.
        /// </summary>
        MigrationOption_CpuMigrationSuggestion = 2000,
        MigrationOption_CpuUserAlternativeChoice,
        MigrationOption_CpuUserAlternative_Keep,
        MigrationAlternativeCpuChoices_BaseChoice,

        /// <summary>
        /// Explicit 3000, the only member in its block before the jump to 10000.
        /// </summary>
        MigrationOption_AlternativeCpu_Group = 3000,

        // Test Constraints
        TEST_YesNoOption = 10000,
        /// <summary>
        /// Value 10001; the test members run up to TEST_HeaderOption = 10013.
        /// </summary>
        TEST_NumberOption,
        TEST_TextOption,
        TEST_SingleList,
        TEST_SingleListChoiceA,
        TEST_SingleListChoiceB,
        TEST_SingleListChoiceC,
        TEST_MultiList,
        TEST_MultiListChoiceA,
        TEST_MultiListChoiceB,
        TEST_MultiListChoiceC,
        TEST_MultiListChoiceD,
        TEST_MultiListChoiceE,
        TEST_HeaderOption,

        // Migration
        Migration_Start_TargetDeviceSelection,
        /// <summary>
        /// Value 10015; Migration_Start_TargetDeviceSelection above follows the test block as
        /// 10014.
        /// </summary>
        Migration_Start_MigrateNetworks,
        Migration_Start_KeepProfibus,
        
        Migration_Start_MigrateNetworksSelection,
        Migration_Start_KeepProfibusSelection,
        Migration_Start_DeviceTypeHeader,
        Migration_Start_SolutionTreeViewSelection,

        /// <summary>
        /// Value 10021; the device type members take 10021 to 10024.
        /// </summary>
        Migration_DeviceType_ResultPage,
        Migration_DeviceType_DevicesOverview,
        Migration_DeviceType_DeviceOption,
        Migration_DeviceType_ArticleInfo,

        Migration_Summary_DeviceResultsTable,

        Migration_Summary_GroupSelectionHeader,
        Migration_Summary_GroupSelectionNewGroup,
        Migration_Summary_GroupSelectionNewGroupName,
        /// <summary>
        /// Last member, value 10029; any member added after it continues from 10030.
        /// </summary>
        Migration_Summary_GroupSelectionExistingGroup,
    }
}
