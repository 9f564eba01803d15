/*
 * Marks a property with an optional product level and an optional operand region. The four
 * constructors set neither, one or both of them, and one left unset stays null, so a reader can
 * tell "not given" from any enum value. Only one instance is allowed per property.
 */
using System;
using Cyravex.Business.ProductDefinition.Model;

namespace Cyravex.Business.ProductDefinition.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class VariableAttribute : Attribute
    {
        public VariableAttribute()
        {
        }

        public VariableAttribute(ProductLevels productLevel)
        {
            ProductLevel = productLevel;
        }

        public VariableAttribute(OperandRegions operandRegion)
        {
            OperandRegion = operandRegion;
        }

        public VariableAttribute(ProductLevels productLevel, OperandRegions operandRegion)
        {
            ProductLevel = productLevel;
            OperandRegion = operandRegion;
        }

        public OperandRegions? OperandRegion { get; private set; }

        public ProductLevels? ProductLevel { get; private set; }
    }
}
