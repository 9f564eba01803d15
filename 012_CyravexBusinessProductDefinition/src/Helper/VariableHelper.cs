/*
 * Uses reflection to find which public properties of an object may appear as variables in a
 * condition. The properties must carry VariableAttribute, and the choice depends on the operand
 * region and the product level. GetVariablesFromObject runs each property through three filters.
 * CanIncludeOption and CanIncludeGroupProperty drop properties based on the object's type and
 * flags. CanIncludeAttribute then matches the attribute's optional region and level against the
 * current ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cyravex.Business.ProductDefinition.Attributes;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;

namespace Cyravex.Business.ProductDefinition.Helper
{
    public static class VariableHelper
    {
        /// <summary>
        /// Gets the variables name of the passed object. A condition with the name of the variable on the left hand site can 
        /// be created but its syntax can not be evaluated a the time of calling this method.
        /// </summary>
        /// <param name="obj">The element for which element the variables should be retrieved.</param>
        /// <param name="currentOperandRegion">The current operand region where the variable can be used used.
        /// The variable name will be retrieved if the passed </param>
        /// <param name="currentLevel">The product level.</param>
        /// <returns></returns>
        public static IEnumerable<PropertyInfo> GetVariablesFromObject(object obj, OperandRegions currentOperandRegion,
                                                                        ProductLevels currentLevel)
        {
            var names = new List<PropertyInfo>();
            // A null object yields an empty list, not null.
            if (obj == null)
            {
                return names;
            }

            var type = obj.GetType();
            // For a generic object, the properties come from its first type argument. The option
            // and group checks below still test the object itself.
            if (type.IsGenericType)
                type = obj.GetType().GetGenericArguments().FirstOrDefault();

            var properties = type.GetProperties();
            foreach (var propertyInfo in properties)
            {
                // CanIncludeOption is consulted only when the region is the default value. Any
                // other region skips that check.
                if (currentOperandRegion != default(OperandRegions) || CanIncludeOption(obj, propertyInfo))
                {
                    if (!(obj is Group) || CanIncludeGroupProperty(currentOperandRegion, obj as Group, propertyInfo))
                    {
                        var attribute = propertyInfo.GetCustomAttributes(typeof (VariableAttribute), true).FirstOrDefault();
                        if (attribute is VariableAttribute && CanIncludeAttribute(currentOperandRegion, currentLevel,
                                                                                   attribute as VariableAttribute, propertyInfo))
                        {
                            names.Add(propertyInfo);
                        }
                    }
                }
            }
            return names;
        }
        /// <summary>
        /// A multi-count OptionList does not offer its Count property. Every other case passes.
        /// </summary>
        private static bool CanIncludeOption(object obj, PropertyInfo propertyInfo)
        {
            if (obj is OptionList && ((OptionList)obj).SelectionMode == SelectionModes.MultiCount &&
                propertyInfo.Name == "Count")
            {
                return false;
            }
            return true;
        }


        private static bool CanIncludeAttribute(OperandRegions currentOperandRegion, ProductLevels currentLevel, VariableAttribute attribute, PropertyInfo propertyInfo)
        {
            var includeAttribute = false;

            // If the attribute sets both region and level, both must match. For example, region
            // ProductType with level ProductType fits only that exact pair.
            if (attribute.OperandRegion != null && attribute.ProductLevel != null)
                return attribute.OperandRegion == currentOperandRegion && attribute.ProductLevel == currentLevel;

            // If only one of the two is set, matching that one is enough. A mismatch leaves the
            // result false.
            if (attribute.OperandRegion != null && attribute.OperandRegion == currentOperandRegion)
            {
                includeAttribute = true;
            }
            if (attribute.ProductLevel != null && attribute.ProductLevel == currentLevel)
            {
                includeAttribute = true;
            }

            // An attribute with neither value set applies in every region except ProductType.
            if (attribute.ProductLevel == null
                && attribute.OperandRegion == null
                && currentOperandRegion != OperandRegions.ProductType)
            {
                includeAttribute = true;
            }
            return includeAttribute;
        }

        private static bool CanIncludeGroupProperty(OperandRegions currentOperandRegion, Group groupObject, PropertyInfo propertyInfo)
        {
            // Count is a variable only for template groups.
            if (!groupObject.Template && propertyInfo.Name == "Count")
            {
                return false;
            }

            // On product-type groups, ProductTypeInformations and AdditionalType are offered only
            // in the ProductType region.
            if (groupObject.ProductType)
            {
                if (propertyInfo.Name == "ProductTypeInformations" ||
                    propertyInfo.Name == "AdditionalType")
                {
                    if (currentOperandRegion != OperandRegions.ProductType)
                        return false;
                }
            }
            return true;
        }

        private static bool ValidateCriteria(object obj, string criteria)
        {
            return false;
        }
    }
}
