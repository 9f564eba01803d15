namespace Cyravex.Windows.Controls.Xaml
{
    /// <summary>
    /// Sets one attribute of the rendered element whose Name is <see cref="PropertyName"/>, e.g.
    /// ("Content", "Label_TypeName", "CPU 1511") sets the Content of the element named Label_TypeName.
    /// </summary>
    public class XamlRendererCustomizeProperty
    {
        public XamlRendererCustomizeProperty(string attribute, string propertyName, string propertyValue)
        {
            Attribute = attribute;
            PropertyName = propertyName;
            PropertyValue = propertyValue;
        }

        /// <summary>
        /// Attribute key to set, e.g. "Content" or "Fill".
        /// </summary>
        public string Attribute { get; private set; }

        /// <summary>
        /// Name of the element the value is meant for.
        /// </summary>
        public string PropertyName { get; private set; }

        public string PropertyValue { get; private set; }
    }
}
