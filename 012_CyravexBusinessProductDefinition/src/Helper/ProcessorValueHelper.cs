using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Associations;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.ProductDefinition.Services;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;

namespace Cyravex.Business.ProductDefinition.Helper
{
    /// <summary>
    /// Writes values into the elements of a product definition graph for the processor, the
    /// restorers and the user: a user value is also kept as the element's user state, so that
    /// ResetToUserOrDefault brings it back; the default of a property is its "Default" + name
    /// counterpart.
    /// </summary>
    public static class ProcessorValueHelper
    {
        /// <summary>
        /// Sets the named property, converting the value to its type. Selected on an option value
        /// goes through its option, so the option's selection follows; a user Value on an option is
        /// also stored as its UserValue. A list property without setter (ProductTypeInformations)
        /// takes the given (count, additional type, index) tuple as a new entry, and is cleared by
        /// null.
        /// </summary>
        public static void SetBusinessObjectValue(IProductDefinitionGraph graph, IGraphElement element, string propertyName, object value, bool isUserValue = false)
        {
            var optionValue = element as OptionValue;
            if (optionValue != null && propertyName == "Selected")
            {
                SetOptionValue(graph, graph.GetOption(optionValue), ConvertTo(typeof(bool), value), optionValue, 0, isUserValue);
                return;
            }

            PropertyInfo property = element.GetType().GetProperty(propertyName);
            if (!property.CanWrite && value is Tuple<int, string, int?>)
            {
                var information = (Tuple<int, string, int?>)value;
                ((IList)property.GetValue(element, null)).Add(new ProductTypeInformation(information.Item2, information.Item1, information.Item2, information.Item3));
                return;
            }

            if (!property.CanWrite)
            {
                ((IList)property.GetValue(element, null)).Clear();
                return;
            }

            object converted = ConvertTo(property.PropertyType, value);
            var option = element as Option;
            if (isUserValue && option != null && propertyName == "Value")
            {
                option.UserValue = (Value)converted;
            }

            property.SetValue(element, converted, null);
        }

        /// <summary>
        /// With an option value: selects it in its list (newValue true, null or not a bool) or
        /// deselects it (false); a selected value with a count above 0 passes it to its article
        /// count associations. Without an option value, newValue becomes the option's Value.
        /// A user value is also kept as the user selection or UserValue.
        /// </summary>
        public static void SetOptionValue(IProductDefinitionGraph graph, Option option, object newValue, OptionValue optionValue, int count = 0, bool isUserValue = false)
        {
            var list = option as ListOptionBase;
            if (list == null || optionValue == null)
            {
                var value = newValue as Value ?? new Value(newValue == null ? null : Convert.ToString(newValue, CultureInfo.InvariantCulture));
                if (isUserValue)
                {
                    option.UserValue = value;
                }

                option.Value = value;
                return;
            }

            if (!(newValue is bool) || (bool)newValue)
            {
                if (isUserValue)
                {
                    list.UserValue = new Value(optionValue);
                }
                else
                {
                    list.Value = new Value(optionValue);
                }

                if (count > 0)
                {
                    foreach (var countAssociation in optionValue.GetOutgoingEdges(AggregationType.All).OfType<CountAssociation>())
                    {
                        countAssociation.Count = count;
                    }
                }

                return;
            }

            list.Values.Remove(optionValue);
            if (isUserValue)
            {
                optionValue.UserSelected = false;
                list.UserValues.Remove(optionValue);
                list.EmptyUserSelection = !list.UserValues.Any();
            }
            else
            {
                optionValue.Selected = false;
            }
        }

        /// <summary>
        /// Selects the list value in its option list, or deselects it; as <see cref="SetOptionValue"/>.
        /// </summary>
        public static void SetSelectedByListValue(IProductDefinitionGraph graph, OptionListValue listValue, bool selected, bool isUserValue = false)
        {
            SetOptionValue(graph, graph.GetOption(listValue), selected, listValue, 0, isUserValue);
        }

        /// <summary>
        /// Puts every element whose mapping mode lies within the given one (all elements without a
        /// mode) to its user or default state: values, visibility, activity and counts.
        /// </summary>
        public static void SetDefaultValues(IProductDefinitionGraph graph, MappingMode? mappingMode = null)
        {
            foreach (var element in graph.Nodes.OfType<InputElement>().Where(e => mappingMode == null || mappingMode.Value.HasFlag(e.MappingMode)).ToList())
            {
                (element as ProductDefinitionElement)?.ResetToUserOrDefault();
                (element as Model.Article.Article)?.ResetToUserOrDefault();
                foreach (var countAssociation in element.GetOutgoingEdges(AggregationType.All).OfType<CountAssociation>())
                {
                    countAssociation.ResetToUserOrDefault();
                }
            }
        }

        /// <summary>
        /// Sets the option's value to its default, leaving its user value as it is: a list
        /// selects only its default values.
        /// </summary>
        public static void SetDefaultValue(IProductDefinitionGraph graph, Option option)
        {
            var list = option as ListOptionBase;
            if (list == null)
            {
                option.GetType().GetMethod("ResetValue", Type.EmptyTypes)?.Invoke(option, null);
                return;
            }

            foreach (var value in list.Values.ToList())
            {
                value.Selected = false;
            }

            list.Values.Clear();
            list.Value = new Value(graph.GetOptionValues(list).Where(value => value.IsDefault()).ToList());
        }

        /// <summary>
        /// Drops the user value of the option, so its default applies again.
        /// </summary>
        public static void SetUserValueToDefaultValue(IProductDefinitionGraph graph, Option option)
        {
            var list = option as ListOptionBase;
            if (list == null)
            {
                option.GetType().GetMethod("ResetUserValue", Type.EmptyTypes)?.Invoke(option, null);
                return;
            }

            foreach (var value in list.UserValues.ToList())
            {
                value.UserSelected = false;
            }

            list.UserValues.Clear();
            list.EmptyUserSelection = false;
            SetDefaultValue(graph, list);
        }

        /// <summary>
        /// Returns the options of the groups below the group of the edited element to their
        /// defaults, user values included. Nothing happens without an edited element.
        /// </summary>
        public static void SetDefaultValuesForGroupOfEditedElement(IProductDefinitionGraph graph, InputElement editedElement)
        {
            var group = editedElement as Group
                        ?? (editedElement is Option ? graph.GetGroup((Option)editedElement) : null)
                        ?? (editedElement is OptionValue ? graph.GetGroup((OptionValue)editedElement) : null);
            if (group == null)
            {
                return;
            }

            foreach (var option in Search<IXGraph, IXNode, IXEdge>.BreathFirst.OutgoingNodes(graph, group).OfType<Option>()
                .Where(option => graph.GetGroup(option) != group).ToList())
            {
                SetUserValueToDefaultValue(graph, option);
            }
        }

        /// <summary>
        /// The user value of the property when the option has one, else its "Default" + name
        /// counterpart, else the empty value of its type.
        /// </summary>
        public static object GetDefaultOrUserValue(IGraphElement element, PropertyInfo property, IProductDefinitionGraph graph)
        {
            var option = element as Option;
            if (option != null && option.HasUserValue && property.Name == "Value")
            {
                return option.UserValue;
            }

            PropertyInfo defaultProperty = element.GetType().GetProperty("Default" + property.Name);
            if (defaultProperty != null)
            {
                return defaultProperty.GetValue(element, null);
            }

            return property.PropertyType.IsValueType ? Activator.CreateInstance(property.PropertyType) : null;
        }

        /// <summary>
        /// Replaces the value of a hidden operand by the value the element has when hidden, its
        /// default: the default selection of an option value or list, or the "Default" + key
        /// property. Keys without a default keep the value.
        /// </summary>
        public static void SetValueToInvisibleValue(ref object value, CacheOperand caOperand)
        {
            object target = caOperand.Operand.Target;
            string key = caOperand.Operand.Key;
            if (target is OptionValue && key == "Selected")
            {
                value = ((OptionValue)target).IsDefault();
                return;
            }

            if (target is ListOptionBase && key == "Value")
            {
                value = new Value(((ListOptionBase)target).GetOutgoingEdges(AggregationType.All)
                    .Select(edge => edge.Target).OfType<OptionValue>().Where(optionValue => optionValue.IsDefault()).ToList());
                return;
            }

            PropertyInfo defaultProperty = target.GetType().GetProperty("Default" + key);
            if (defaultProperty != null)
            {
                value = defaultProperty.GetValue(target, null);
            }
        }

        /// <summary>
        /// Null, an empty text, an empty list or the text "Null" of an unset bool.
        /// </summary>
        public static bool IsValueNull(this object value)
        {
            var text = value == null ? null : value.ToString();
            return string.IsNullOrEmpty(text) || text == OptionBool.NullString;
        }

        private static object ConvertTo(Type type, object value)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }

            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }
}
