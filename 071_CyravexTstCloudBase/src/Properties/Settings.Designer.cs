namespace Cyravex.TstCloud.Base.Properties {
    
    
    /// <summary>
    /// The user settings that AppSettings wraps; each is kept per user by the settings provider.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AutoUpdate {
            get {
                return ((bool)(this["AutoUpdate"]));
            }
            set {
                this["AutoUpdate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        public global::Cyravex.Person.PersonCollection Contacts {
            get {
                return ((global::Cyravex.Person.PersonCollection)(this["Contacts"]));
            }
            set {
                this["Contacts"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string DefaultSaveLocation {
            get {
                return ((string)(this["DefaultSaveLocation"]));
            }
            set {
                this["DefaultSaveLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string DeviceId {
            get {
                return ((string)(this["DeviceId"]));
            }
            set {
                this["DeviceId"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string Language {
            get {
                return ((string)(this["Language"]));
            }
            set {
                this["Language"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LastView {
            get {
                return ((string)(this["LastView"]));
            }
            set {
                this["LastView"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LicenseConsidered {
            get {
                return ((bool)(this["LicenseConsidered"]));
            }
            set {
                this["LicenseConsidered"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string OrderListGrouping {
            get {
                return ((string)(this["OrderListGrouping"]));
            }
            set {
                this["OrderListGrouping"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string OrderListSortDirection {
            get {
                return ((string)(this["OrderListSortDirection"]));
            }
            set {
                this["OrderListSortDirection"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string OrderListSorting {
            get {
                return ((string)(this["OrderListSorting"]));
            }
            set {
                this["OrderListSorting"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PortalAppNavigationClosed {
            get {
                return ((bool)(this["PortalAppNavigationClosed"]));
            }
            set {
                this["PortalAppNavigationClosed"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string PriceSource {
            get {
                return ((string)(this["PriceSource"]));
            }
            set {
                this["PriceSource"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PrivacyPolicyDeclined {
            get {
                return ((bool)(this["PrivacyPolicyDeclined"]));
            }
            set {
                this["PrivacyPolicyDeclined"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string SelectedProjectView {
            get {
                return ((string)(this["SelectedProjectView"]));
            }
            set {
                this["SelectedProjectView"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowPreAccessoriesInfo {
            get {
                return ((bool)(this["ShowPreAccessoriesInfo"]));
            }
            set {
                this["ShowPreAccessoriesInfo"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowProjectNotice {
            get {
                return ((bool)(this["ShowProjectNotice"]));
            }
            set {
                this["ShowProjectNotice"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string StartView {
            get {
                return ((string)(this["StartView"]));
            }
            set {
                this["StartView"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string Version {
            get {
                return ((string)(this["Version"]));
            }
            set {
                this["Version"] = value;
            }
        }
    }
}
