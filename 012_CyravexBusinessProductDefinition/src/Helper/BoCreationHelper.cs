/*
 * Builds business objects by reflection, either from a name/value dictionary and a target type or
 * as a new instance of an existing GraphElement's own runtime type. Both paths pick the first
 * public constructor whose parameter names can all be matched to available values. If there is
 * none, they use the parameterless constructor. They then apply the remaining values to CLR
 * properties or to the object's "Properties" ObservableDictionary. For INotificationSwitchable
 * objects, notifications are switched off while values are applied and switched back on
 * afterwards. Incoming values pass through GetValue, which converts them to the target type.
 * Property lists marked with PersistentAttribute are cached per type in a static dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Cyravex.Collections.Generic;
using Cyravex.Collections.ObjectModel;
using Cyravex.Collections.Specialized;
using Cyravex.Graph;

namespace Cyravex.Business.ProductDefinition.Helper
{
    public static class BoCreationHelper
    {
        /// <summary>
        /// Filled lazily by GetPersistentProperties, keyed by type, and never cleared, so each type
        /// is reflected over only once.
        /// </summary>
        private static readonly Dictionary<Type, IList<PropertyInfo>> PersistentProperties = new Dictionary<Type, IList<PropertyInfo>>();
        /// <summary>
        /// Creates the constructor arguments from the keys chosen by GetConstructor, then walks
        /// every key again, so keys already used by the constructor are also applied to properties
        /// or the bag afterwards.
        /// </summary>
        public static object TryDeserializeWithReflection(IDictionary<string, object> properties, Type t)
        {
            object desirializedObject = null;

            // A null result means no parameterized constructor fits the keys, and the
            // parameterless Activator.CreateInstance below is used instead; it throws if t has no
            // such constructor.
            var neededConstructor = GetConstructor(t, properties.Keys.ToList());

            if (neededConstructor == null)
            {
                desirializedObject = Activator.CreateInstance(t);
            }
            else
            {
                var ctorParameters = new List<object>();
                foreach (var parameter in neededConstructor.GetParameters())
                {

                    foreach (var kvp in properties)
                    {
                        // The key is lowercased but the parameter name is not, so key "Name" fills
                        // parameter "name" while parameter "itemName" is never filled;
                        // GetConstructor uses the same rule, so such a constructor is not chosen.
                        if (kvp.Key.ToLower() == parameter.Name)
                        {
                            var value = GetValue(parameter.ParameterType, kvp.Value);

                            ctorParameters.Add(value);
                        }
                    }
                }

                desirializedObject = Activator.CreateInstance(t, ctorParameters.ToArray());
            }

            if (desirializedObject != null)
            {
                // Requires t to expose a public Properties property; the as-cast leaves
                // castedProperties null when its value is not an ObservableDictionary<string,
                // object>, and keys without a CLR property are then ignored.
                var castedProperties = t.GetProperty("Properties").GetValue(desirializedObject, null) as ObservableDictionary<string, object>;
                var notificationSwitchable = desirializedObject as INotificationSwitchable;
                if (notificationSwitchable != null)
                {
                    // Assignments made while this is false raise no change notifications; it is
                    // set back to true only after every key is processed.
                    notificationSwitchable.NotificationEnabled = false;
                }

                foreach (var kvp in properties)
                {
                    // GetProperty is case-sensitive here, unlike the lowercased constructor match,
                    // so key "name" does not find a property "Name" and goes into the bag instead.
                    var pInfo = t.GetProperty(kvp.Key);
                    if (pInfo == null &&
                        castedProperties != null)
                    {
                        // Keys with no matching CLR property go into the dynamic Properties bag;
                        // SetKeyValue overwrites a key a constructor already put there.
                        castedProperties.SetKeyValue(kvp.Key, kvp.Value);
                    }
                    else if (pInfo != null &&
                        (pInfo.Name == "Target" ||
                            pInfo.Name == "Source") &&
                            typeof(IXEdge).IsAssignableFrom(t) == true)
                    {
                        // For IXEdge types, Target and Source values are stored unconverted in the
                        // Properties bag rather than assigned to the CLR property; this branch
                        // uses Add, not SetKeyValue.
                        if (castedProperties != null == true)
                        {
                            castedProperties.Add(kvp.Key, kvp.Value);
                        }
                    }
                    else if (pInfo != null)
                    {
                        // Converted to the property's declared type before assignment; SetValue
                        // throws when the property has no setter.
                        var desirializedValue = GetValue(pInfo.PropertyType, kvp.Value);

                        SetValue(pInfo, desirializedObject, desirializedValue);
                    }
                }

                if (notificationSwitchable != null)
                {
                    notificationSwitchable.NotificationEnabled = true;
                }
            }
            return desirializedObject;
        }

        /// <summary>
        /// Creates a new instance of the element's runtime type, then copies every
        /// Persistent-marked property value as read, without GetValue conversion, and merges all
        /// Properties bag entries with SetKeyValue.
        /// </summary>
        public static object TryDeserializeWithReflection(GraphElement graphElement)
        {
            object desirializedObject;
            var neededConstructor = GetConstructor(graphElement);

            var t = graphElement.GetType();

            if (neededConstructor == null)
            {
                desirializedObject = Activator.CreateInstance(t);
            }
            else
            {
                // The arguments come from same-named CLR properties first and from bag entries
                // second; see GetConstructorParameter.
                var ctorParameters = GetConstructorParameter(neededConstructor, graphElement);

                desirializedObject = Activator.CreateInstance(t, ctorParameters.ToArray());
            }

            var allPropertys = GetPersistentProperties(t);
            var notificationSwitchable = desirializedObject as INotificationSwitchable;

            if (notificationSwitchable != null)
            {
                notificationSwitchable.NotificationEnabled = false;
            }
            foreach (var pInfo in allPropertys)
            {
                // Source and target share the same type, so values are assigned as read; a
                // Persistent property without a setter makes SetValue throw.
                var properties = pInfo.GetValue(graphElement, null);
                SetValue(pInfo, desirializedObject, properties);
            }

            var graphElementProperties = graphElement.Properties;
            var propertyInfo = t.GetProperty("Properties");
            // The null-conditional means a type without a Properties property simply skips the bag
            // merge.
            var castedProperties = propertyInfo?.GetValue(desirializedObject, null) as ObservableDictionary<string, object>;
            if (castedProperties != null)
            {
                foreach (var kvp in graphElementProperties)
                {
                    castedProperties.SetKeyValue(kvp.Key, kvp.Value);
                }
            }

            if (notificationSwitchable != null)
            {
                notificationSwitchable.NotificationEnabled = true;
            }

            return desirializedObject;
        }

        /// <summary>
        /// On the first call for a type, selects public properties carrying PersistentAttribute,
        /// including inherited attributes, and caches the list; later calls return the cached list.
        /// </summary>
        private static IEnumerable<PropertyInfo> GetPersistentProperties(Type type)
        {
            IList<PropertyInfo> allPropertys;
            if (PersistentProperties.TryGetValue(type, out allPropertys))
            {
                return allPropertys;
            }

            var result = type.GetProperties().Where(prop => prop.GetCustomAttributes(typeof(PersistentAttribute), true).Any()).ToList();
            PersistentProperties.Add(type, result);

            return result;
        }

        /// <summary>
        /// Returns the first constructor, in GetConstructors order, for which every parameter name
        /// equals some lowercased key, or null. Example: keys {"Id","Name"} select ctor(string id,
        /// string name) but reject ctor(string id, int size).
        /// </summary>
        public static ConstructorInfo GetConstructor(Type t, IEnumerable<string> properties)
        {
            ConstructorInfo neededConstructor = null;

            var allConstructors = t.GetConstructors();


            foreach (var ctorInfo in allConstructors)
            {

                // Skips a parameterless constructor, so any parameterized constructor listed
                // after it is still considered.
                if (ctorInfo.GetParameters().Any() == false)
                {
                    continue;
                }
                var isUsefullConstructor = true;
                foreach (var parameter in ctorInfo.GetParameters())
                {
                    // Each parameter overwrites the flag, and the break on the first miss leaves
                    // it false for this constructor.
                    isUsefullConstructor = properties.Any(prop => prop.ToLower() == parameter.Name);
                    if (isUsefullConstructor == false)
                    {
                        break;
                    }
                }
                if (isUsefullConstructor)
                {
                    neededConstructor = ctorInfo;
                    break;
                }
            }

            return neededConstructor;
        }

        /// <summary>
        /// Like the overload above, but each parameter is matched case-insensitively against either
        /// a public property name of the element's type or a key of its Properties bag.
        /// </summary>
        public static ConstructorInfo GetConstructor(GraphElement graphElement)
        {
            ConstructorInfo neededConstructor = null;
            var allConstructors = graphElement.GetType().GetConstructors();


            foreach (var ctorInfo in allConstructors)
            {
                // Here a parameterless constructor ends the whole search, so constructors listed
                // after it are not examined and null is returned.
                if (ctorInfo.GetParameters().Any() == false)
                {
                    break;
                }
                var isUsefullConstructor = true;
                foreach (var parameter in ctorInfo.GetParameters())
                {
                    isUsefullConstructor = graphElement.GetType().GetProperties().Any(prop => prop.Name.ToLower() == parameter.Name.ToLower());
                    if (isUsefullConstructor == false)
                    {
                        isUsefullConstructor = graphElement.Properties.Keys.Any(prop => prop.ToLower() == parameter.Name.ToLower());
                    }
                    if (isUsefullConstructor == false)
                    {
                        break;
                    }
                }
                if (isUsefullConstructor)
                {
                    neededConstructor = ctorInfo;
                    break;
                }
            }

            return neededConstructor;
        }

        /// <summary>
        /// Fills the arguments in parameter order. For each parameter it prefers the same-named CLR
        /// property value and falls back to the first bag entry with a case-insensitive key match.
        /// First finds an entry whenever the constructor came from GetConstructor(GraphElement),
        /// which required one of the two matches.
        /// </summary>
        private static IEnumerable<object> GetConstructorParameter(ConstructorInfo neededConstructor, GraphElement graphElement)
        {
            IList<object> ctorParameters = new List<object>();

            var allConstructorParameters = neededConstructor.GetParameters();
            foreach (var parameter in allConstructorParameters)
            {

                var pInfo = graphElement.GetType().GetProperties().FirstOrDefault(prop => prop.Name.ToLower() == parameter.Name.ToLower());
                object value = null;
                if (pInfo != null)
                {
                    value = pInfo.GetValue(graphElement, null);
                }
                else
                {

                    value = graphElement.Properties.First(prop => prop.Key.ToLower() == parameter.Name.ToLower()).Value;
                }


                var deserializedValue = GetValue(parameter.ParameterType, value);

                ctorParameters.Add(deserializedValue);
            }
            return ctorParameters;
        }

        /// <summary>
        /// Conversion order: null stays null; a value already of the target type is returned
        /// unchanged; int and double targets, nullable or not, go through IsInt and IsDouble;
        /// everything else goes through the type's TypeConverter on value.ToString().
        /// </summary>
        private static object GetValue(Type type, object value)
        {
            if (value == null)
            {
                return null;
            }

            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            int intValue;
            var intReturn = IsInt(type, value, out intValue);
            // IsInt returns null both for non-int targets and for failed conversions. An int
            // target holding "abc" therefore reaches the TypeConverter, which throws for it.
            if (intReturn != null)
            {
                return intValue;
            }

            double doubleValue;
            var doubleReturn = IsDouble(type, value, out doubleValue);
            if (doubleReturn != null)
            {
                return doubleValue;
            }

            // Any converter exception propagates to the caller unchanged.
            return TypeDescriptor.GetConverter(type).ConvertFromString(value.ToString());
        }

        /// <summary>
        /// Wraps setter failures in an Exception naming the object type and property, with the
        /// original exception kept as the inner exception. A read-only property is also reported as
        /// an error, because its value was persisted.
        /// </summary>
        private static void SetValue(PropertyInfo pInfo, object objectToDesirialize, object newValue)
        {
            if (pInfo.CanWrite == true)
            {
                try
                {
                    pInfo.SetValue(objectToDesirialize, newValue, null);
                }
                catch (Exception e)
                {
                    throw new Exception(
                        $"An Error Ocured by setting the Propertys Value.\r\nObject: {objectToDesirialize.GetType().FullName}\r\nProperty: {pInfo.Name}",
                        e);
                }
            }
            else
            {
                throw new Exception(
                    $"An Error Ocured by setting the Propertys Value.\r\nObject: {objectToDesirialize.GetType().FullName}\r\nProperty: {pInfo.Name}\r\n\r\nThe Property can not be set but it has been persisted.");
            }
        }

        private static int? IsInt(Type type, object value, out int intValue)
        {
            intValue = 0;
            try
            {
                // Nullable targets get a plain int, and the boxed result is then assigned to the
                // int? property.
                if (type != typeof(int) && type != typeof(int?))
                {
                    return null;
                }

                // Convert.ToInt32 rounds fractional numbers to the nearest even integer, so 2.5
                // becomes 2 and 3.5 becomes 4; a non-numeric string throws and is reported as
                // null.
                intValue = Convert.ToInt32(value);
                return intValue;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static double? IsDouble(Type type, object value, out double doubleValue)
        {
            doubleValue = 0d;
            try
            {
                if (type != typeof(double) && type != typeof(double?))
                {
                    return null;
                }

                // Strings are read with the invariant culture, so a dot is the decimal separator
                // whatever the machine settings: "1.5" becomes 1.5.
                doubleValue = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                return doubleValue;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
