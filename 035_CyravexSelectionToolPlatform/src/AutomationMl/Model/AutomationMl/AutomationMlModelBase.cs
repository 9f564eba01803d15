/*
 * Shared base for the typed automation project elements, adding read and write helpers over the
 * schema's attribute array, child element array and internal link array. Subclass properties call
 * TryGetAttributeValue to read a named attribute and SetAttributeValue to write it, so each typed
 * property is a view onto an entry in Attribute rather than its own field. Values held as XML node
 * sequences are reduced to the first node's text, and written values are limited to string, bool
 * and int.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl
{
    internal class AutomationMlModelBase : InternalElementType, IModelBase
    {
        /// <summary>
        /// Builds new Attribute objects on every enumeration, so changes to them do not reach the
        /// stored array; yields nothing when Attribute is null.
        /// </summary>
        public IEnumerable<IAttribute> Attributes
        {
            get
            {
                if (Attribute != null)
                {
                    foreach (var attribute in Attribute)
                    {
                        string name = attribute.Name;
                        object value = attribute.Value;

                        if (value is IEnumerable<XmlNode>)
                        {
                            var xmlNodeValue = (IEnumerable<XmlNode>)value;
                            // An XML node sequence is reduced to its first node's Value, or to
                            // null when the sequence is empty.
                            yield return new Attribute
                            {
                                Name = name,
                                Value = xmlNodeValue.FirstOrDefault()?.Value
                            };
                        }
                        else
                        {
                            yield return new Attribute
                            {
                                Name = name,
                                Value = value
                            };
                        }
                    }
                }
            }
        }

        public IEnumerable<AutomationMlModelBase> Elements
        {
            // A child of another type appears as a null entry rather than being skipped; a null
            // array gives an empty sequence.
            get { return base.InternalElement?.Select(internalElementType => internalElementType as AutomationMlModelBase) ?? Enumerable.Empty<AutomationMlModelBase>(); }
        }

        public IEnumerable<IInternalLink> InternalLinks
        {
            get { return base.InternalLink?.Select(internalLink => internalLink as IInternalLink) ?? Enumerable.Empty<IInternalLink>(); }
        }

        /// <summary>
        /// Only string, bool and int are mapped; for example 7 gives xs:int, while a double throws.
        /// </summary>
        private static string GetAttributeDataType(object value)
        {
            if (value is string)
            {
                return "xs:string";
            }

            if (value is bool)
            {
                return "xs:boolean";
            }

            if (value is int)
            {
                return "xs:int";
            }

            throw new InvalidTypeParameterException($"Type for value {value} with type {value.GetType()} is not supported.");
        }

        /// <summary>
        /// Callers pass a non-null value; anything that is not a node sequence falls back to
        /// ToString.
        /// </summary>
        protected string GetStringValueFromXmlNode(object attributeValue)
        {
            var nodesValue = attributeValue as IEnumerable<XmlNode>;
            return nodesValue != null
                ? nodesValue.FirstOrDefault()?.Value
                : attributeValue.ToString();
        }

        protected void SetAttributeValue(string attributeName, object value)
        {
            if (string.IsNullOrEmpty(attributeName))
            {
                throw new ArgumentNullException(nameof(attributeName));
            }

            // A null value leaves any existing attribute untouched, so a property cannot be
            // cleared to null through this method.
            if (value == null)
            {
                return;
            }

            // Attribute must be non-null here; the subclass constructors start it as an empty
            // array.
            List<AttributeType> existingAttributes = Attribute.ToList();
            AttributeType attribute = existingAttributes.FirstOrDefault(attr => attr.Name == attributeName);

            // Computed before any change, so an unsupported type throws without altering the
            // array.
            string dataType = GetAttributeDataType(value);

            if (attribute == null)
            {
                // A new entry stores the ToString text (true becomes "True"), whereas an existing
                // entry below receives the object itself.
                existingAttributes.Add(
                    new AttributeType
                    {
                        Name = attributeName,
                        Value = value.ToString(),
                        AttributeDataType = dataType
                    });
            }
            else
            {
                attribute.Name = attributeName;
                attribute.Value = value;
                attribute.AttributeDataType = dataType;
            }

            // The list is a copy, so the array has to be reassigned for an added entry to take
            // effect.
            Attribute = existingAttributes.ToArray();
        }

        protected string TryGetAttributeValue(string attributeName)
        {
            if (string.IsNullOrEmpty(attributeName))
            {
                throw new ArgumentNullException(nameof(attributeName));
            }

            // Tolerates a null array and null entries; with duplicate names the first match wins.
            AttributeType attribute = Attribute?.FirstOrDefault(attr => attr?.Name == attributeName);

            if (attribute?.Value == null)
            {
                return null;
            }

            var stringValue = GetStringValueFromXmlNode(attribute.Value);

            return stringValue;
        }
    }
}
