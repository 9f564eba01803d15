/*
 * Constants for the industry configuration file: the default XML version, caller attribute names,
 * the allowed caller action values and the check result states.
 */
namespace Cyravex.Base.SelectionTool.Services
{
    /// <summary>
    /// Constants of the SGA industry configuration file
    /// </summary>
    public struct IndustryConfigurationValues
    {
        /// <summary>
        /// Used as the default xmlVersion argument of IIndustryConfigurationService.Serialize, so
        /// it must stay a compile-time constant.
        /// </summary>
        public const string DefaultXmlVersion = "1.0";

        public struct Caller
        {
            public struct Attributes
            {
                public const string Action = "action";
                public const string Name = "name";
                public const string Language = "language";
                public const string Version = "version";
                public const string XmlVersion = "xmlVersion";
            }

            public struct AttributeValues
            {
                public enum ActionTypes
                {
                    Check,
                    Edit
                }
            }
        }

        public enum CheckStates
        {
            Failed,
            Succeeded
        }
    }
}
