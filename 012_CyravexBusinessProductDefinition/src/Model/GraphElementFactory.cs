/*
 * Turns a model type plus a dictionary of property values into a new product-definition graph
 * element. ResolveConstructorFunc compares the requested type with a fixed list of types and
 * returns a constructor lambda for the match, and GraphElementFactoryBase, the base class,
 * receives that lambda through the override. Each lambda passes the class's short name and false
 * to the element's constructor. Some lambdas also read "Name" or "Position" from the dictionary
 * through the two static helpers. A type that matches no branch throws
 * UnknownBusinessObjectException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Cyravex.Business.ProductDefinition.Model.Article;
using Cyravex.Business.ProductDefinition.Model.AccessoryMatrix;
using Cyravex.Business.ProductDefinition.Model.Associations;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.Graphics;
using Cyravex.Business.ProductDefinition.Model.Ipc;
using Cyravex.Business.ProductDefinition.Model.Prices;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Graph;
using Cyravex.Xml;

namespace Cyravex.Business.ProductDefinition.Model
{
    /// <summary>
    /// Holds no state of its own; the type and settable properties go straight to the base class,
    /// and this class only supplies the per-type constructor lambdas.
    /// </summary>
    public class GraphElementFactory : GraphElementFactoryBase
    {
        public GraphElementFactory(Type type, IEnumerable<PropertyInfo> setableProperties)
          : base(type, setableProperties)
        {
        }

        /// <summary>
        /// Reads the element name from the "Name" entry. The IDictionary indexer throws
        /// KeyNotFoundException when the key is absent, and the cast throws InvalidCastException
        /// for a non-string value; a null value is returned as null.
        /// </summary>
        private static string GetName(IDictionary<string, object> properties)
        {
            return (string)properties["Name"];
        }

        /// <summary>
        /// Reads the operand's side from the "Position" entry. A missing key fails in the indexer
        /// with KeyNotFoundException, so the null check below only covers a key that is present
        /// with a null value.
        /// </summary>
        private static OperandPositions GetOperandPosition(IDictionary<string, object> properties)
        {
            var property = properties["Position"];
            if (property == null)
            {
                throw new InvalidXmlException("Missing Position-attribute for Operand.");
            }
            // Converting property.ToString() accepts the value whether it arrives as text or as a
            // boxed OperandPositions, because an enum's ToString gives its member name, which the
            // enum type converter parses back.
            var position = TypeDescriptor.GetConverter(typeof (OperandPositions)).ConvertFromString(property.ToString());
            if (position == null)
            {
                throw new InvalidXmlException("Invalid value of Position-attribute.");
            }
            return (OperandPositions)position;
        }

        /// <summary>
        /// Returns a deferred constructor instead of an element, so the dictionary is read only
        /// when the lambda runs; a missing Name or Position therefore fails at creation time, not
        /// here. Each test is exact type equality, so a subclass of a listed type matches nothing
        /// unless it has its own branch, and the order of the branches does not change the result.
        /// </summary>
        protected override Func<IDictionary<string /*property name*/, object /*value*/>, IGraphElement> ResolveConstructorFunc(Type type)
        {
            if (typeof(Operand) == type)
            {
                // Operand types are the only ones built from "Position"; see also
                // ProductInformationOperand, TemplateInstanceIndexOperand and
                // CountArticlesOperand.
                return p => new Operand(GetOperandPosition(p), typeof(Operand).Name, false);
            }

            if (typeof(DefaultAssociation) == type)
            {
                return p => new DefaultAssociation(typeof(DefaultAssociation).Name, false);
            }

            if (typeof(IdentifiableAssociation) == type)
            {
                return p => new IdentifiableAssociation(typeof(IdentifiableAssociation).Name, false);
            }

            if (typeof(Condition) == type)
            {
                return p => new Condition(typeof(Condition).Name, false);
            }

            if (typeof(ActionAssociation) == type)
            {
                return p => new ActionAssociation(typeof(ActionAssociation).Name, false);
            }

            if (typeof(IpcAssociation) == type)
            {
                return p => new IpcAssociation(typeof(IpcAssociation).Name, false);
            }

            if (typeof(SelectedProductTypeAssociation) == type)
            {
                return p => new SelectedProductTypeAssociation(typeof(SelectedProductTypeAssociation).Name, false);
            }

            if (typeof(CountAssociation) == type)
            {
                return p => new CountAssociation(typeof(CountAssociation).Name, false);
            }

            // The namespace qualification picks the TemplateAssociation in BaseObjects;
            // typeof(...).Name still gives only the short class name.
            if (typeof(Business.ProductDefinition.Model.BaseObjects.TemplateAssociation) == type)
            {
                return p => new Business.ProductDefinition.Model.BaseObjects.TemplateAssociation(typeof(Business.ProductDefinition.Model.BaseObjects.TemplateAssociation).Name, false);
            }

            if (typeof(Business.ProductDefinition.Model.Associations.MappingAssociation) == type)
            {
                return p => new Business.ProductDefinition.Model.Associations.MappingAssociation(typeof(Business.ProductDefinition.Model.Associations.MappingAssociation).Name, false);
            }

            if (typeof(ProductInformationOperand) == type)
            {
                // This constructor takes the flag before the type name, unlike the others in this
                // method.
                return p => new ProductInformationOperand(GetOperandPosition(p), false, typeof(ProductInformationOperand).Name);
            }

            if (typeof(TemplateInstanceIndexOperand) == type)
            {
                return p => new TemplateInstanceIndexOperand(GetOperandPosition(p), typeof(TemplateInstanceIndexOperand).Name, false);
            }

            if (typeof(Group) == type)
            {
                // Named elements such as Group take their display name from the "Name" entry,
                // while their type name is the class name.
                return p => new Group(GetName(p), typeof(Group).Name, false);
            }

            if (typeof(IpcProperties) == type)
            {
                return p => new IpcProperties(typeof(IpcProperties).Name, false);
            }

            if (typeof(PreConfiguredIpc) == type)
            {
                return p => new PreConfiguredIpc(typeof(PreConfiguredIpc).Name, false);
            }

            if (typeof(Price) == type)
            {
                return p => new Price(typeof(Price).Name, false);
            }

            if (typeof(PriceGroup) == type)
            {
                return p => new PriceGroup(typeof(PriceGroup).Name, false);
            }

            if (typeof(PriceOperationAssociation) == type)
            {
                return p => new PriceOperationAssociation(typeof(PriceOperationAssociation).Name, false);
            }

            // Inside namespace Cyravex.Business.ProductDefinition.Model the simple name
            // ProductDefinition binds to the class Model.ProductDefinition, which is the class
            // built here.
            if (typeof(ProductDefinition) == type)
            {
                return p => new ProductDefinition(typeof(ProductDefinition).Name, false);
            }

            if (typeof(OptionBool) == type)
            {
                return p => new OptionBool(GetName(p), typeof(OptionBool).Name, false);
            }

            if (typeof(OptionList) == type)
            {
                return p => new OptionList(GetName(p), typeof(OptionList).Name, false);
            }

            if (typeof(OptionListValue) == type)
            {
                return p => new OptionListValue(typeof(OptionListValue).Name, false);
            }

            if (typeof(OptionNumber) == type)
            {
                return p => new OptionNumber(GetName(p), typeof(OptionNumber).Name, false);
            }

            if (typeof(OptionText) == type)
            {
                return p => new OptionText(GetName(p), typeof(OptionText).Name, false);
            }

            // Qualified because, inside this namespace, the simple name Article binds to the
            // namespace Model.Article before any using directive is considered.
            if (typeof(Business.ProductDefinition.Model.Article.Article) == type)
            {
                return p => new Business.ProductDefinition.Model.Article.Article(typeof(Business.ProductDefinition.Model.Article.Article).Name, false);
            }

            if (typeof(ArticleGroup) == type)
            {
                return p => new ArticleGroup(GetName(p), typeof(ArticleGroup).Name, false);
            }
            
            if(typeof(LogicalOperator) == type)
            {
                return p => new LogicalOperator(typeof(LogicalOperator).Name, false);
            }

            if(typeof(ConditionExpression) == type)
            {
                return p => new ConditionExpression(typeof(ConditionExpression).Name, false);
            }

            if(typeof(ActionExpression) == type)
            {
                return p => new ActionExpression(typeof(ActionExpression).Name, false);
            }

            if(typeof(ConditionedAction) == type)
            {
                return p => new ConditionedAction(GetName(p), typeof(ConditionedAction).Name, false);
            }

            if (typeof(ArticleOption) == type)
            {
                return p => new ArticleOption(GetName(p), typeof(ArticleOption).Name, false);
            }

            if (typeof(HeaderOption) == type)
            {
                return p => new HeaderOption(GetName(p), typeof(HeaderOption).Name, false);
            }

            if (typeof(InformationOption) == type)
            {
                return p => new InformationOption(GetName(p), typeof(InformationOption).Name, false);
            }

            if (typeof(ArticleOptionValue) == type)
            {
                return p => new ArticleOptionValue(GetName(p), typeof(ArticleOptionValue).Name, false);
            }

            if (typeof(GraphicOption) == type)
            {
                return p => new GraphicOption(GetName(p), typeof(GraphicOption).Name, false);
            }

            if (typeof(GraphicArea) == type)
            {
                return p => new GraphicArea(GetName(p), typeof(GraphicArea).Name, false);
            }

            if (typeof(Graphic) == type)
            {
                return p => new Graphic(GetName(p), typeof(Graphic).Name, false);
            }

            if(typeof(ConditionedActionGroup)==type)
            {
                return p => new ConditionedActionGroup(GetName(p), typeof(ConditionedActionGroup).Name, false);
            }

            if(typeof(TranslatedTextElement)==type)
            {
                return p => new TranslatedTextElement(typeof(TranslatedTextElement).Name, false);
            }

            if(typeof(NetworkInterface)==type)
            {
                return p => new NetworkInterface(typeof(NetworkInterface).Name, false);
            }

            if(typeof(NetworkPort)==type)
            {
                return p => new NetworkPort(typeof(NetworkPort).Name, false);
            }

            if (typeof(CountArticlesOperand) == type)
            {
                return p => new CountArticlesOperand(GetOperandPosition(p), typeof(CountArticlesOperand).Name, false);
            }

            if (typeof(PropertyValueList) == type)
            {
                return p => new PropertyValueList(GetName(p), typeof(PropertyValueList).Name, false);
            }

            if (typeof(ArticleMapping) == type)
            {
                return p => new ArticleMapping(GetName(p), typeof(ArticleMapping).Name, false);
            }

            if (typeof(ArticleMappingContainer) == type)
            {
                return p => new ArticleMappingContainer(GetName(p), typeof(ArticleMappingContainer).Name, false);
            }

            if (typeof(SlotType) == type)
            {
                return p => new SlotType(GetName(p), typeof(SlotType).Name, false);
            }

            if(typeof(DynamicOptionListAssociation)==type)
            {
                return p => new DynamicOptionListAssociation(typeof(DynamicOptionListAssociation).Name, false);
            }

            if(typeof(SlotTypesAssociation)==type)
            {
                return p => new SlotTypesAssociation(typeof(SlotTypesAssociation).Name, false);
            }

            if(typeof(ArticleMappingConnection)==type)
            {
                return p => new ArticleMappingConnection(typeof(ArticleMappingConnection).Name, false);
            }

            // Reached for any type without a branch above, including subclasses of listed types.
            throw new UnknownBusinessObjectException(type.Name);
        }
    }

}
