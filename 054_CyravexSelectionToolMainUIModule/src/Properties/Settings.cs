/*
 * Typed access to per-user settings kept by the .NET application settings store, shared through
 * one static instance. Each property reads and writes the base indexer under a key string equal to
 * its own name, so renaming a property means changing that key with it. Values are loaded from the
 * store on first access and held in memory; assignments reach storage only when Save is called.
 * Defaults come from the attribute strings and are converted to the property type: an empty string
 * for text, True or False for flags.
 */
namespace Cyravex.SelectionTool.MainUIModule.Properties {
    
    
    /// <summary>
    /// The program's user settings, read and written by <see cref="AppSettings"/>. Collections
    /// have no default and start as null.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Created once when the class is first used and wrapped by Synchronized, so indexer reads
        /// and writes are serialized across threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        /// <summary>
        /// All callers should use this instance; a separately constructed Settings keeps its own
        /// in-memory values, and its unsaved changes are invisible here.
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// User scope makes the setting writable at run time and stored per user. With the empty
        /// default, a fresh profile reads an empty string, not null.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Version {
            get {
                return ((string)(this["Version"]));
            }
            set {
                // Assignment only changes the in-memory value and raises the base change events;
                // the value is written out when Save runs.
                this["Version"] = value;
            }
        }
        
        /// <summary>
        /// The default text True is converted to a bool when the setting loads, so the unboxing
        /// cast in the getter always has a value.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AutoUpdate {
            get {
                return ((bool)(this["AutoUpdate"]));
            }
            set {
                this["AutoUpdate"] = value;
            }
        }
        
        /// <summary>
        /// Serialized as XML, so PersonCollection has to round-trip through XmlSerializer. A
        /// profile that never stored contacts returns null, and callers must assign a collection
        /// before adding entries.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        public global::Cyravex.Person.PersonCollection Contacts {
            get {
                return ((global::Cyravex.Person.PersonCollection)(this["Contacts"]));
            }
            set {
                this["Contacts"] = value;
            }
        }
        
        /// <summary>
        /// Empty for a new profile; the accessor stores whatever string it is given without change.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CredentialsUser {
            get {
                return ((string)(this["CredentialsUser"]));
            }
            set {
                this["CredentialsUser"] = value;
            }
        }
        
        /// <summary>
        /// Same handling as CredentialsUser: the accessor does no conversion, so the saved text is
        /// exactly the assigned string.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CredentialsWord {
            get {
                return ((string)(this["CredentialsWord"]));
            }
            set {
                this["CredentialsWord"] = value;
            }
        }
        
        /// <summary>
        /// Empty default; a fresh profile has no value here until code assigns one and saves.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultEditorUser {
            get {
                return ((string)(this["DefaultEditorUser"]));
            }
            set {
                this["DefaultEditorUser"] = value;
            }
        }
        
        /// <summary>
        /// Kept as plain text; the accessor does not check that the location exists.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultSaveLocation {
            get {
                return ((string)(this["DefaultSaveLocation"]));
            }
            set {
                this["DefaultSaveLocation"] = value;
            }
        }
        
        /// <summary>
        /// Starts empty; an assigned value persists across sessions only once Save has been called.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DeviceId {
            get {
                return ((string)(this["DeviceId"]));
            }
            set {
                this["DeviceId"] = value;
            }
        }
        
        /// <summary>
        /// XML-serialized StringCollection with no default, so it is null until first assigned;
        /// entries keep their order through save and load.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        public global::System.Collections.Specialized.StringCollection EditionSettings {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["EditionSettings"]));
            }
            set {
                this["EditionSettings"] = value;
            }
        }
        
        /// <summary>
        /// An empty default means no language has been stored yet for this user.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Language {
            get {
                return ((string)(this["Language"]));
            }
            set {
                this["Language"] = value;
            }
        }
        
        /// <summary>
        /// Empty until written. Like StartView and SelectedProjectView, it holds a view name as
        /// free text that is not validated here.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastView {
            get {
                return ((string)(this["LastView"]));
            }
            set {
                this["LastView"] = value;
            }
        }
        
        /// <summary>
        /// False for a new profile, converted from the default text when the setting loads.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LicenseConsidered {
            get {
                return ((bool)(this["LicenseConsidered"]));
            }
            set {
                this["LicenseConsidered"] = value;
            }
        }
        
        /// <summary>
        /// Grouping and sorting of the order list are both stored as free text, and neither
        /// accessor validates the value.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OrderListGrouping {
            get {
                return ((string)(this["OrderListGrouping"]));
            }
            set {
                this["OrderListGrouping"] = value;
            }
        }
        
        /// <summary>
        /// Empty default, read independently of the grouping setting.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OrderListSorting {
            get {
                return ((string)(this["OrderListSorting"]));
            }
            set {
                this["OrderListSorting"] = value;
            }
        }
        
        /// <summary>
        /// False for a new profile; once saved, the stored value is read back in later sessions.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PortalAppNavigationClosed {
            get {
                return ((bool)(this["PortalAppNavigationClosed"]));
            }
            set {
                this["PortalAppNavigationClosed"] = value;
            }
        }
        
        /// <summary>
        /// Empty default; no value is stored until one is assigned.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PriceSource {
            get {
                return ((string)(this["PriceSource"]));
            }
            set {
                this["PriceSource"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to false, so a new profile reads false until the flag is set and saved.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PrivacyPolicyDeclined {
            get {
                return ((bool)(this["PrivacyPolicyDeclined"]));
            }
            set {
                this["PrivacyPolicyDeclined"] = value;
            }
        }
        
        /// <summary>
        /// Another XML-serialized StringCollection. It is null for a new profile, so code adding a
        /// file must first create and assign the collection.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        public global::System.Collections.Specialized.StringCollection RecentFiles {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["RecentFiles"]));
            }
            set {
                this["RecentFiles"] = value;
            }
        }
        
        /// <summary>
        /// FileCollection is saved as XML like the other collections and also starts as null. Its
        /// type must be XML serializable for the value to survive a save.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        public global::Cyravex.IO.FileCollection RecentProjects {
            get {
                return ((global::Cyravex.IO.FileCollection)(this["RecentProjects"]));
            }
            set {
                this["RecentProjects"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to false for a new profile.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SaveCredentials {
            get {
                return ((bool)(this["SaveCredentials"]));
            }
            set {
                this["SaveCredentials"] = value;
            }
        }
        
        /// <summary>
        /// Empty default; holds a view name as free text.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedProjectView {
            get {
                return ((string)(this["SelectedProjectView"]));
            }
            set {
                this["SelectedProjectView"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to true, so a new profile reads true until a false value is assigned and saved.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowDeviceDimensionRulers {
            get {
                return ((bool)(this["ShowDeviceDimensionRulers"]));
            }
            set {
                this["ShowDeviceDimensionRulers"] = value;
            }
        }
        
        /// <summary>
        /// True by default, like the other Show flags.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowPreAccessoriesInfo {
            get {
                return ((bool)(this["ShowPreAccessoriesInfo"]));
            }
            set {
                this["ShowPreAccessoriesInfo"] = value;
            }
        }
        
        /// <summary>
        /// True default; a saved false is read back in later sessions.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowProjectNotice {
            get {
                return ((bool)(this["ShowProjectNotice"]));
            }
            set {
                this["ShowProjectNotice"] = value;
            }
        }
        
        /// <summary>
        /// Empty default; read as text and never converted by the accessor.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string StartView {
            get {
                return ((string)(this["StartView"]));
            }
            set {
                this["StartView"] = value;
            }
        }
    }
}
