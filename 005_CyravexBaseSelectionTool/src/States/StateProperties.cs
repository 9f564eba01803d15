/*
 * Property key names for application states, with a nested struct holding two view values, Project
 * and Portal.
 */
namespace Cyravex.Base.SelectionTool.States
{
    public struct StateProperties
    {
        public const string AdditionalInformation = "AdditionalInformation";
        public const string AppModule = "AppModule";
        public const string BackgroundAppModule = "BackgroundAppModule";
        public const string Identifiable = "Identifiable";
        public const string LastApplicationModule = "LastApplicationModule";
        public const string LastApplicationState = "LastApplicationState";
        public const string View = "View";
        public const string SubModule = "SubModule";

        /// <summary>
        /// These values are plain names, unlike the dotted Settings.View keys in
        /// AppSettingsConstants.
        /// </summary>
        public struct Views
        {
            public const string Project = "Project";
            public const string Portal = "Portal";
        }
    }
}
