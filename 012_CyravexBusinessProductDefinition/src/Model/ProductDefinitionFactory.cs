/*
 * Builds product-definition model objects such as expressions, operands, options, prices and
 * groups, mostly by passing arguments straight to constructors and setting a few properties in
 * object initializers. Each operand builder links the new operand to its owning expression through
 * Source. Target is either an input element, with Key naming the property, or the expression
 * itself when the operand carries a constant string. CreateLeftOperand chooses among these
 * builders by the target's runtime type and by whether a template instance index was given. The
 * class holds no fields, so calls share no state and may come in any order.
 */
using System;
using System.Collections.Generic;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.Ipc;
using Cyravex.Business.ProductDefinition.Model.Prices;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;

namespace Cyravex.Business.ProductDefinition.Model
{
    public static class ProductDefinitionFactory
    {

        public static ActionExpression CreateActionExpression(ActionOperators @operator)
        {
            return new ActionExpression() { Operator = @operator };
        }

        public static ConditionExpression CreateConditionExpression(CompareOperators @operator)
        {
            return new ConditionExpression(@operator);
        }

        public static ConditionedAction CreateConditionedAction(string name)
        {
            return new ConditionedAction(name);
        }	
        
        public static ConditionedActionGroup CreateConditionedActionGroup(string name)
        {
            return new ConditionedActionGroup(name);
        }

        /// <summary>
        /// The type name is fully qualified, and active and visible both default to false when
        /// omitted.
        /// </summary>
        public static Cyravex.Business.ProductDefinition.Model.Structure.Group CreateGroup(string name, bool active = false, bool visible = false)
        {
            return new Cyravex.Business.ProductDefinition.Model.Structure.Group(name, active, visible);
        }

        /// <summary>
        /// The helper's result is cast to T, so a non-null result of another type throws
        /// InvalidCastException. A null result passes through for a reference-type T but throws on
        /// unboxing for a value-type T.
        /// </summary>
        public static T CreateInstanceOfType<T>(Dictionary<string,object> properties) 
        {
            return (T)BoCreationHelper.TryDeserializeWithReflection(properties, typeof(T));
        }

        /// <summary>
        /// Returns the helper's result uncast, leaving the type check to the caller.
        /// </summary>
        public static object CreateInstanceOfType(Type objectType, Dictionary<string, object> properties)
        {
            return BoCreationHelper.TryDeserializeWithReflection(properties, objectType);
        }

        public static IpcProperties CreateIpcProperties(string basicEquipment, double ePriceFactor)
        {
            return new IpcProperties(basicEquipment, ePriceFactor);
        }
        
        /// <summary>
        /// Target is the article option rather than an input element, and the regex string is
        /// stored as the operand's ConstantValue.
        /// </summary>
        public static Operand CreateCountArticlesOperand(ArticleOption articleOption, string regex, Expression expression, OperandPositions position)
        {
            return new CountArticlesOperand(position) { Source = expression, Target = articleOption, ConstantValue = regex };
        }

        /// <summary>
        /// Every operand built here is at the Left position with sorting 0. For example,
        /// operandTarget "5" with templateInstanceIndex 2 yields a TemplateInstanceIndexOperand
        /// whose ConstantValue is "5", whose index is 2 and whose Target is the expression.
        /// </summary>
        public static Operand CreateLeftOperand(object operandTarget, string operandKey, int? templateInstanceIndex, Expression expression)
        {
            // The fallback 0 never reaches an operand, because templateIndex is only read in
            // branches where the index is non-null.
            var templateIndex = templateInstanceIndex != null ? templateInstanceIndex.Value : 0;
            // The as-cast accepts InputElement and any subclass of it. Every other target is
            // turned into a constant string.
            if ((operandTarget as InputElement) != null)
            {
                if (templateInstanceIndex == null)
                {
                    return CreateOperand(OperandPositions.Left, (operandTarget as InputElement), operandKey, expression, 0);
                }
                else
                {
                    return CreateTemplateInstanceIndexOperand(OperandPositions.Left, operandTarget as InputElement, operandKey, expression, 0, templateIndex);
                }
            }
            else
            {
                // A null operandTarget throws NullReferenceException here.
                var stringTarget = operandTarget.ToString();
                if (templateInstanceIndex == null)
                {
                    return CreateOperand(OperandPositions.Left, stringTarget, expression, 0);
                }
                else
                {
                    return CreateTemplateInstanceIndexOperand(OperandPositions.Left, stringTarget, expression, 0, templateIndex);
                }
            }
        }

        public static LogicalOperator CreateLogicalOperator(LogicalOperators @operator)
        {
            return new LogicalOperator(@operator);
        }

        public static Operand CreateOperand(OperandPositions position, InputElement inputElement, string propertyName, Expression expression, int sorting = 0)
        {
            return new Operand(position) { Source = expression, Target = inputElement, Key = propertyName, Sorting = sorting };
        }

        /// <summary>
        /// With no input element to point at, the operand's Target is the expression itself. The
        /// constant goes to the constructor, and Key is left unset.
        /// </summary>
        public static Operand CreateOperand(OperandPositions position, string constantValue, Expression expression, int sorting)
        {
            return new Operand(position, constantValue) { Source = expression, Target = expression, Sorting = sorting };
        }

        /// <summary>
        /// The default is nullable, so callers can pass null to mean no default, while omitting the
        /// argument gives false.
        /// </summary>
        public static OptionBool CreateOptionBool(string name, bool? defaultValue = false)
        {
            return new OptionBool(name, defaultValue);
        }

        public static OptionList CreateOptionList(string name)
        {
            return new OptionList(name);
        }

        public static OptionNumber CreateOptionNumber(string name, double defaultValue = 0)
        {
            return new OptionNumber(name, defaultValue);
        }

        public static OptionText CreateOptionText(string name, string defaultValue = null)
        {
            return new OptionText(name, defaultValue);
        }

        public static PreConfiguredIpc CreatePreConfiguredIpc(string name, string mlfb, bool isOptional)
        {
            return new PreConfiguredIpc(name, mlfb,isOptional);
        }
        
        /// <summary>
        /// Stores the amount as whole cents in a long and passes false as the constructor's third
        /// argument. CreateCalculatedPrice differs only by passing true.
        /// </summary>
        public static Price CreatePrice(long priceCents, PriceType priceType, string currency = null)
        {
            return new Price(priceCents, priceType, false, currency);
        }

        public static Price CreateCalculatedPrice(long priceCents, PriceType priceType, string currency = null)
        {
            return new Price(priceCents, priceType, true, currency);
        }
        
        public static PriceGroup CreatePriceGroup(string name, string note, bool isHeadquarter, string hexColor)
        {
            return new PriceGroup(name, note, isHeadquarter, hexColor);
        }

        /// <summary>
        /// Creates an empty product definition
        /// </summary>
        public static ProductDefinition CreateProductDefinition()
        {
            return new ProductDefinition();
        }

        /// <summary>
        /// Mirrors the input-element CreateOperand overload, but also hands additionalInfo and
        /// setIndex to the ProductInformationOperand constructor.
        /// </summary>
        public static Operand CreateProductInformationOperand(OperandPositions position, InputElement inputElement, string propertyName, Expression expression, int sorting, string additionalInfo, bool setIndex)
        {
            return new ProductInformationOperand(position, additionalInfo, setIndex) { Source = expression, Target = inputElement, Key = propertyName, Sorting = sorting };
        }

        /// <summary>
        /// As with the plain constant operand, Target points back at the expression and the
        /// constant goes through the constructor.
        /// </summary>
        public static Operand CreateProductInformationOperand(OperandPositions position, string constantValue, Expression expression, int sorting, string additionalInfo, bool setIndex)
        {
            return new ProductInformationOperand(position, constantValue, additionalInfo, setIndex) { Source = expression, Target = expression, Sorting = sorting };
        }

        /// <summary>
        /// Unlike the other constant builders, this one sets the constant through the ConstantValue
        /// initializer. The constructor only takes the position and the template instance index.
        /// </summary>
        public static Operand CreateTemplateInstanceIndexOperand(OperandPositions position, string constantValue, Expression expression, int sorting, int templateInstanceIndex)
        {
            return new TemplateInstanceIndexOperand(position, templateInstanceIndex) { Source = expression, Target = expression, ConstantValue = constantValue, Sorting = sorting };
        }

        /// <summary>
        /// Keeps the input-element shape, with Target and Key set, and adds the template instance
        /// index. CreateLeftOperand calls it with sorting 0.
        /// </summary>
        public static Operand CreateTemplateInstanceIndexOperand(OperandPositions position, InputElement inputElement, string propertyName, Expression expression, int sorting, int templateInstanceIndex)
        {
            return new TemplateInstanceIndexOperand(position, templateInstanceIndex) { Source = expression, Target = inputElement, Key = propertyName, Sorting = sorting };
        }

        /// <summary>
        /// Passes the property name and its translation straight to the constructor.
        /// </summary>
        public static TranslatedTextElement CreateTranslatedTextElement(string textProperty, string translation)
        {
            return new TranslatedTextElement(textProperty, translation);
        }
        
    }
}
