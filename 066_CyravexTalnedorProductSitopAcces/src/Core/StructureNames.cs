/*
 * Holds the string names that page view models pass to their user-selection attributes. The names
 * are grouped by page in nested structs, with each page's Name beside its entry names.
 */
namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core
{
    internal struct StructureNames
    {
        /// <summary>
        /// The page view models pass this same text as a literal to their base constructor, so
        /// renaming it means changing both places.
        /// </summary>
        public const string SitopAccessoryConfigurator = "SitopAccessoryConfigurator";

        public struct ModuleUnit
        {
            public const string Name = "ModuleUnit";
            public const string ModuleCount = "ModuleCount";
            public const string ModuleMlfb = "ModuleMlfb";
        }

        public struct Overview
        {
            public const string Name = "Overview";
        }

        public struct Redundancy
        {
            public const string Name = "Redundancy";
        }

        /// <summary>
        /// These are const because attribute arguments, such as those on SelectivityPageViewModel,
        /// must be compile-time constants.
        /// </summary>
        public struct Selectivity
        {
            public const string Name = "Selectivity";
            public const string CurrentDistribution = "CurrentDistribution";
            public const string CurrentDistributionCount = "CurrentDistributionCount";
            public const string Monitoring = "Monitoring";
            public const string SelectivityModules = "SelectivityModules";
            public const string Advice = "Advice";
        }
    }
}
