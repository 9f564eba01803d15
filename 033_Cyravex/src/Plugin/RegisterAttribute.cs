namespace Cyravex.Plugin
{
    /// <summary>
    /// Marks a plug-in class to be registered in the container under the given service type, beside
    /// any MEF export it carries.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class RegisterAttribute : System.Attribute
    {
        public RegisterAttribute(System.Type serviceType)
        {
            ServiceType = serviceType;
        }

        public System.Type ServiceType { get; private set; }
    }
}
