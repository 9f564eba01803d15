namespace Cyravex.SelectionTool.Platform.File
{
    using System.Collections.Generic;
    using Cyravex.Business.SelectionTool;

    /// <summary>
    /// DE
    /// </summary>
    public class ConfiguratorInformation
    {
        /// <summary>
        /// Created lazily on the first read of Properties.
        /// </summary>
        private IDictionary<string, object> _properties;

        /// <summary>
        /// Gets or sets the name of the configurator.
        /// </summary>
        /// <value>
        /// The name of the configurator.
        /// </value>
        public string Configurator { get; set; }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string Version { get; set; }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        public IDictionary<string, object> Properties
        {
            get
            {
                // Never returns null. Every read after the first returns the same dictionary, so
                // entries added by callers are kept.
                return _properties ?? (_properties = new Dictionary<string, object>());
            }
        }
    }
}
