using System;

namespace Cyravex.Product.ConfigurationWizardAssistent.Core
{
    /// <summary>
    /// Thrown by the assistant when its graph, project or device type cannot be used.
    /// </summary>
    [Serializable]
    public class ConfigurationWizardAssistentException : Exception
    {
        public ConfigurationWizardAssistentException(string message) : base(message)
        {
        }
    }
}
