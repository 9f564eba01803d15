namespace Cyravex.Windows
{
    using System.Linq;
    using System.Windows;

    public class ResourceHelper
    {
        public static object GetSetterFromStyle(FrameworkElement element, string resourceName, string propertyName)
        {
            return GetSetterFromStyle(element.Resources, resourceName, propertyName);
        }

        public static object GetSetterFromStyle(ResourceDictionary resources, string resourceName, string propertyName)
        {
            // Only the element's own Resources are searched, not its ancestors; a missing key or a
            // non-Style value gives null.
            Style style = resources[resourceName] as Style;
            // Matching is by dependency property name only, so the first setter whose property has
            // that name wins regardless of owner type.
            var setter = style?.Setters.OfType<Setter>().FirstOrDefault(s => s.Property.Name == propertyName);

            return setter?.Value;
        }

        /// <summary>
        /// Use it to update a xaml resource property.
        /// E.g. You use a resource as key-value pair in controls.
        /// If now the value behind that resource has changed, it is administratively spoken not possible to use
        /// ResourceDictionary in a way that it reflects the new value to the user/developer.
        /// In other words, you have to re-set the <paramref name="newValue"/> to all objects that are
        /// referring to <paramref name="resourceName"/>.
        /// If you remember the FindResource function: The first found value will be the resource value that will be used
        /// throughout the visiual tree. Since there is no reverse function of FindResource, which is something like findeReverseResource,
        /// you have to know which is the first resource as a reference and re-set the <paramref name="newValue"/> to that resource
        /// and all '<seealso cref="FrameworkElement"/> object that have referenced the same resources as key-value pairs.
        /// (Sometimes you have to put information into the Tags collection)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="frameworkElement"></param>
        /// <param name="newValue"></param>
        /// <param name="resourceName"></param>
        /// <example>
        /// You have two Grid objects, one is nested in the other. Both have the same ResourceDictionary.
        /// You have a solid back grount brush called 'NormalBrush'. That brush will be referenced by a color
        /// resource called 'NormalColor'. This 'NormalColor' resource can be used by both grids.
        /// <code>
        /// <DockPanel>
        ///   <DockPanel.Resources>
        ///     <SolidColorBrush x:Key="NormalBrush" Color="{StaticResource NormalColor}"/>
        ///     <Color x:Key="NormalColor">Blue</Color>
        ///   </DockPanel.Resources>
        ///   <Grid DockPanel.Dock="Top" Background="{StaticResource NormalColor}">
        ///       <Grid Background="{StaticResource NormalColor}"/>
        ///   </Grid>
        /// </DockPanel>
        /// </code>
        /// If the color 'Blue' will be changed - and let's say - since we use localization, we are not using 'Color'
        /// from wpf-framework. We are changeing our resource dictionary for 'NormalColor' to - let's say - 'Yellow'.
        /// Then the
        /// <code>
        /// <DockPanel>
        ///   <DockPanel.Resources>
        ///     <SolidColorBrush x:Key="NormalBrush" Color="{StaticResource NormalColor}"/>
        ///     <Color x:Key="NormalColor">Yellow</Color>
        ///   </DockPanel.Resources>
        ///   <Grid DockPanel.Dock="Top" Background="{StaticResource NormalColor}">
        ///       <Grid Background="{StaticResource NormalColor}"/>
        ///   </Grid>
        /// </DockPanel>
        /// </code>
        /// Will not automatically update the text color. The stuff you have to do is, to re-set the value every
        /// way the resource 'NormalColor' is used. So every object having 'NormalColor' as resource.
        /// (Which means: every object involved in inheritance/references having the name). So, you might have to
        /// re-set the value as reference at 'DockPanel'.
        /// <code>
        /// <DockPanel>
        ///   <DockPanel.Resources>
        ///     <SolidColorBrush x:Key="NormalBrush" Color="{StaticResource NormalColor}"/>
        ///     <Color x:Key="NormalColor">Yellow</Color>
        ///   </DockPanel.Resources>
        ///   <!--- AND SO ON --->
        /// </DockPanel>
        /// </code>
        /// </example>
        public static void UpdateResourceProperty<T>(FrameworkElement frameworkElement, T newValue, string resourceName)
        {
            if(null == frameworkElement)
            {
                throw new System.ArgumentNullException(nameof(frameworkElement));
            }
            if(string.IsNullOrEmpty(resourceName))
            {
                throw new System.ArgumentNullException(nameof(resourceName));
            }

            // there is a resource, let's override
            if (frameworkElement.TryFindResource(resourceName) is T)
            {
                frameworkElement.Resources[resourceName] = newValue;
            }
        }
    }
}
