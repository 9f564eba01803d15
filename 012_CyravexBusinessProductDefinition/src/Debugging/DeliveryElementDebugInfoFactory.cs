/*
 * Builds flat name/value debug records for a product definition graph and adds them to a processor
 * loop. CreateForAllDeliveryElements walks every DeliveryElement in the graph, passes each one to
 * a type-specific builder, and then appends one record per article. Most builders first fill the
 * shared fields through AddCommonProperties and then add their own. Article records are built
 * without it and take their association count from the ordered-article list. Value-typed fields go
 * through ValueAsString, so an empty Value reads as "<NULL>".
 */
using System;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model.Article;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Ipc;
using Cyravex.Business.ProductDefinition.Model.Structure;

namespace Cyravex.Business.ProductDefinition.Debugging
{
    using System.Collections.Generic;

    public static class DeliveryElementDebugInfoFactory
    {
        /// <summary>
        /// Writes the fields every delivery element shares: id, type, name, description, definition
        /// level and delivery. It adds Active and Visible only for ProductDefinitionElement
        /// instances and Internal only for Option instances, so other elements simply lack those
        /// keys.
        /// </summary>
        private static void AddCommonProperties(DeliveryElement deliveryElement, DeliveryElementDebugInfo debugInfo)
        {
            debugInfo.AddPropertyWithValue("Node ID", deliveryElement.Id);
            debugInfo.AddPropertyWithValue("Type", deliveryElement.Type);
            debugInfo.AddPropertyWithValue("Name", deliveryElement.Name);
            debugInfo.AddPropertyWithValue("Description", deliveryElement.Description);

            if (deliveryElement is ProductDefinitionElement)
            {
                ProductDefinitionElement pde = deliveryElement as ProductDefinitionElement;
                debugInfo.AddPropertyWithValue("Active", pde.Active.ToString());
                debugInfo.AddPropertyWithValue("Visible", pde.Visible.ToString());
            }
            
            // DefinedIn is reduced to two labels: ProductFamily prints "Family" and any other
            // level prints "Type".
            debugInfo.AddPropertyWithValue("DefinedIn", deliveryElement.DefinedIn == ProductLevels.ProductFamily ? "Family" : "Type");
            debugInfo.AddPropertyWithValue("Delivery", deliveryElement.Delivery.ToString());

            if (deliveryElement is Option)
            {
                Option option = deliveryElement as Option;
                debugInfo.AddPropertyWithValue("Internal", option.Internal.ToString());
            }
        }

        /// <summary>
        /// Records every article that GetArticles returns. The ordered-article sequence is passed
        /// to each one so that its association count is computed against that sequence.
        /// </summary>
        private static void CreateForAllArticles(DebugProcessorLoop loopInfo, IProductDefinitionGraph productDefinitionGraph)
        {
            IEnumerable<Article> allArticles = productDefinitionGraph.GetArticles();
            IEnumerable<Article> orderedArticles = productDefinitionGraph.GetOrderedArticles();

            foreach (Article article in allArticles)
            {
                loopInfo.AddDebugInfoForDeliveryElement(CreateFromArticle(article, orderedArticles));
            }
        }

        /// <summary>
        /// Dispatch runs through an if/else chain. An element that is an instance of several listed
        /// types gets only the first matching builder, and an element matching none of them gets no
        /// record at all.
        /// </summary>
        public static void CreateForAllDeliveryElements(DebugProcessorLoop loopInfo, IProductDefinitionGraph productDefinitionGraph)
        {
            foreach (DeliveryElement deliveryElement in productDefinitionGraph.GetInputElements<DeliveryElement>())
            {
                // Group is tested first, so a Group is never handed to any later branch even if it
                // also matches one.
                if (deliveryElement is Group)
                {
                    loopInfo.AddDebugInfoForDeliveryElement(CreateFromGroup(deliveryElement as Group));
                }

                else if (deliveryElement is ArticleOption)
                {
                    loopInfo.AddDebugInfoForDeliveryElement(CreateFromArticleOption(deliveryElement as ArticleOption));
                }

                else if (deliveryElement is GraphicOption)
                {
                    loopInfo.AddDebugInfoForDeliveryElement(CreateFromGraphicOption(deliveryElement as GraphicOption));
                }

                else if (deliveryElement is HeaderOption)
                {
                    loopInfo.AddDebugInfoForDeliveryElement(CreateFromHeaderOption(deliveryElement as HeaderOption));
                }

                else if (deliveryElement is InformationOption)
                {
                    loopInfo.AddDebugInfoForDeliveryElement(CreateFromInformationOption(deliveryElement as InformationOption));
                }

                else if (deliveryElement is OptionList)
                {
                    loopInfo.AddDebugInfoForDeliveryElement(CreateFromOptionList(deliveryElement as OptionList));
                }

                else if (deliveryElement is OptionBool)
                {
                    loopInfo.AddDebugInfoForDeliveryElement(CreateFromOptionBool(deliveryElement as OptionBool));
                }

                else if (deliveryElement is OptionNumber)
                {
                    loopInfo.AddDebugInfoForDeliveryElement(CreateFromOptionNumber(deliveryElement as OptionNumber));
                }

                else if (deliveryElement is OptionText)
                {
                    loopInfo.AddDebugInfoForDeliveryElement(CreateFromOptionText(deliveryElement as OptionText));
                }

                else if (deliveryElement is OptionListValue)
                {
                    loopInfo.AddDebugInfoForDeliveryElement(CreateFromOptionListValue(deliveryElement as OptionListValue));
                }

                else if (deliveryElement is ArticleOptionValue)
                {
                    loopInfo.AddDebugInfoForDeliveryElement(CreateFromArticleOptionValue(deliveryElement as ArticleOptionValue));
                }

                else if (deliveryElement is GraphicArea)
                {
                    loopInfo.AddDebugInfoForDeliveryElement(CreateFromGraphicArea(deliveryElement as GraphicArea));
                }

                else if (deliveryElement is NetworkInterface)
                {
                    loopInfo.AddDebugInfoForDeliveryElement(CreateFromNetworkInterface(deliveryElement as NetworkInterface));
                }

                else if (deliveryElement is NetworkPort)
                {
                    loopInfo.AddDebugInfoForDeliveryElement(CreateFromNetworkPort(deliveryElement as NetworkPort));
                }

                else if (deliveryElement is IpcProperties)
                {
                    loopInfo.AddDebugInfoForDeliveryElement(CreateFromIpcProperties(deliveryElement as IpcProperties));
                }
            }

            // Runs after the loop, so article records come after all delivery-element records in
            // the loop's list.
            CreateForAllArticles(loopInfo, productDefinitionGraph);
        }

        private static DeliveryElementDebugInfo CreateFromIpcProperties(IpcProperties ipcProperties)
        {
            DeliveryElementDebugInfo debugInfo = new DeliveryElementDebugInfo(ipcProperties);
            AddCommonProperties(ipcProperties, debugInfo);

            // BasicEquipment is cast explicitly to Value so it can go through ValueAsString like
            // the other option values.
            debugInfo.AddPropertyWithValue("BasicEquipment", ValueAsString((Value)ipcProperties.BasicEquipment));

            return debugInfo;
        }

        /// <summary>
        /// Builds an article record without AddCommonProperties, so it has no Node ID or
        /// Description and sets its own Name, DefinedIn and Delivery. "Count" is the article's own
        /// count, while "Count (Association)" is how many ordered articles share its Mlfb. With
        /// three ordered articles carrying this article's Mlfb, it reads "3".
        /// </summary>
        private static DeliveryElementDebugInfo CreateFromArticle(Article article,
            IEnumerable<Article> orderedArticlesForCountCalculation)
        {
            DeliveryElementDebugInfo di = new DeliveryElementDebugInfo(article);

            di.AddPropertyWithValue("Text", article.Text);
            di.AddPropertyWithValue("Name", article.Name);
            di.AddPropertyWithValue("Count", article.Count.ToString());
            di.AddPropertyWithValue("Count (Association)",
                orderedArticlesForCountCalculation.Count(art => art.Mlfb == article.Mlfb).ToString());
            di.AddPropertyWithValue("DefaultMlfb", article.DefaultMlfb);
            di.AddPropertyWithValue("Mlfb", article.Mlfb);
            di.AddPropertyWithValue("ArticleType", article.ArticleType.ToString());
            di.AddPropertyWithValue("DefinedIn", article.DefinedIn == ProductLevels.ProductFamily ? "Family" : "Type");
            di.AddPropertyWithValue("Delivery", article.Delivery.ToString());


            return di;
        }

        /// <summary>
        /// One of two public single-element builders, so an article-option record can be created
        /// outside the full walk. It records the current value and the count after the common
        /// fields.
        /// </summary>
        public static DeliveryElementDebugInfo CreateFromArticleOption(ArticleOption articleOption)
        {
            DeliveryElementDebugInfo di = new DeliveryElementDebugInfo(articleOption);
            AddCommonProperties(articleOption, di);

            di.AddPropertyWithValue("Value", ValueAsString(articleOption.Value));
            di.AddPropertyWithValue("Count", articleOption.Count.ToString());

            return di;
        }

        /// <summary>
        /// Adds the selection state of one article option value after the common fields.
        /// </summary>
        private static DeliveryElementDebugInfo CreateFromArticleOptionValue(ArticleOptionValue articleOptionValue)
        {
            DeliveryElementDebugInfo di = new DeliveryElementDebugInfo(articleOptionValue);
            AddCommonProperties(articleOptionValue, di);

            di.AddPropertyWithValue("Selected", articleOptionValue.Selected.ToString());

            return di;
        }

        /// <summary>
        /// Adds the selection state and the area's two corner points, each formatted as "(x, y)".
        /// For example, X1=10 and Y1=20 yield "(10, 20)" under the key "(X1, Y1)".
        /// </summary>
        private static DeliveryElementDebugInfo CreateFromGraphicArea(GraphicArea graphicArea)
        {
            DeliveryElementDebugInfo di = new DeliveryElementDebugInfo(graphicArea);
            AddCommonProperties(graphicArea, di);

            di.AddPropertyWithValue("Selected", graphicArea.Selected.ToString());
            di.AddPropertyWithValue("(X1, Y1)", string.Format("({0}, {1})", graphicArea.X1, graphicArea.Y1));
            di.AddPropertyWithValue("(X2, Y2)", string.Format("({0}, {1})", graphicArea.X2, graphicArea.Y2));

            return di;
        }

        /// <summary>
        /// Adds the selection mode's enum name after the common fields.
        /// </summary>
        private static DeliveryElementDebugInfo CreateFromGraphicOption(GraphicOption graphicOption)
        {
            DeliveryElementDebugInfo di = new DeliveryElementDebugInfo(graphicOption);
            AddCommonProperties(graphicOption, di);

            di.AddPropertyWithValue("SelectionMode", graphicOption.SelectionMode.ToString());
            
            return di;
        }

        /// <summary>
        /// Adds the group's Template, IsSubGroup, IsAssistentType, ClearSubItemsOnChange, Count,
        /// Status and IsMapping values, each through ToString.
        /// </summary>
        private static DeliveryElementDebugInfo CreateFromGroup(Group group)
        {
            DeliveryElementDebugInfo di = new DeliveryElementDebugInfo(group);
            AddCommonProperties(group, di);

            di.AddPropertyWithValue("Template", group.Template.ToString());
            di.AddPropertyWithValue("IsSubGroup", group.IsSubGroup.ToString());
            di.AddPropertyWithValue("IsAssistentType", group.IsAssistentType.ToString());

            di.AddPropertyWithValue("ClearSubItemsOnChange", group.ClearSubItemsOnChange.ToString());

            di.AddPropertyWithValue("Count", group.Count.ToString());

            di.AddPropertyWithValue("Status", group.Status.ToString());
            di.AddPropertyWithValue("IsMapping", group.IsMapping.ToString());

            return di;
        }

        private static DeliveryElementDebugInfo CreateFromHeaderOption(HeaderOption headerOption)
        {
            DeliveryElementDebugInfo di = new DeliveryElementDebugInfo(headerOption);
            AddCommonProperties(headerOption, di);

            // Writes to the Description key already set by AddCommonProperties. Because
            // AddPropertyWithValue assigns by key, only this value remains.
            di.AddPropertyWithValue("Description", headerOption.Description);

            return di;
        }

        private static DeliveryElementDebugInfo CreateFromInformationOption(InformationOption informationOption)
        {
            DeliveryElementDebugInfo di = new DeliveryElementDebugInfo(informationOption);
            AddCommonProperties(informationOption, di);

            // Overwrites the common Description entry by key, which leaves a single Description
            // line in the record.
            di.AddPropertyWithValue("Description", informationOption.Description);

            return di;
        }

        /// <summary>
        /// Adds the interface text and the network type, both stored as plain strings.
        /// </summary>
        private static DeliveryElementDebugInfo CreateFromNetworkInterface(NetworkInterface networkInterface)
        {
            DeliveryElementDebugInfo di = new DeliveryElementDebugInfo(networkInterface);
            AddCommonProperties(networkInterface, di);

            di.AddPropertyWithValue("Text", networkInterface.Text);
            di.AddPropertyWithValue("NetworkType", networkInterface.NetworkType);

            return di;
        }

        /// <summary>
        /// Adds the plug type group string after the common fields.
        /// </summary>
        private static DeliveryElementDebugInfo CreateFromNetworkPort(NetworkPort networkPort)
        {
            DeliveryElementDebugInfo di = new DeliveryElementDebugInfo(networkPort);
            AddCommonProperties(networkPort, di);

            di.AddPropertyWithValue("PlugTypeGroup", networkPort.PlugTypeGroup);

            return di;
        }

        /// <summary>
        /// The current value goes through ValueAsString, while the default is printed by its own
        /// ToString.
        /// </summary>
        private static DeliveryElementDebugInfo CreateFromOptionBool(OptionBool optionBool)
        {
            DeliveryElementDebugInfo di = new DeliveryElementDebugInfo(optionBool);
            AddCommonProperties(optionBool, di);

            di.AddPropertyWithValue("Value", ValueAsString(optionBool.Value));
            di.AddPropertyWithValue("DefaultValue", optionBool.DefaultValue.ToString());

            return di;
        }

        /// <summary>
        /// Adds the list's current value and its selection mode.
        /// </summary>
        private static DeliveryElementDebugInfo CreateFromOptionList(OptionList optionList)
        {
            DeliveryElementDebugInfo di = new DeliveryElementDebugInfo(optionList);
            AddCommonProperties(optionList, di);

            di.AddPropertyWithValue("Value", ValueAsString(optionList.Value));
            di.AddPropertyWithValue("SelectionMode", optionList.SelectionMode.ToString());

            return di;
        }

        /// <summary>
        /// Public builder for a single option list value. Its Value is passed directly, without
        /// ValueAsString, so no "&lt;NULL&gt;" substitution happens here.
        /// </summary>
        public static DeliveryElementDebugInfo CreateFromOptionListValue(OptionListValue optionValue)
        {
            DeliveryElementDebugInfo di = new DeliveryElementDebugInfo(optionValue);
            AddCommonProperties(optionValue, di);

            di.AddPropertyWithValue("Value", optionValue.Value);
            di.AddPropertyWithValue("Selected", optionValue.Selected.ToString());

            return di;
        }

        /// <summary>
        /// Follows the same pattern as the boolean option: the current value is formatted, and the
        /// default is printed through ToString.
        /// </summary>
        private static DeliveryElementDebugInfo CreateFromOptionNumber(OptionNumber optionNumber)
        {
            DeliveryElementDebugInfo di = new DeliveryElementDebugInfo(optionNumber);
            AddCommonProperties(optionNumber, di);

            di.AddPropertyWithValue("Value", ValueAsString(optionNumber.Value));
            di.AddPropertyWithValue("DefaultValue", optionNumber.DefaultValue.ToString());

            return di;
        }

        private static DeliveryElementDebugInfo CreateFromOptionText(OptionText optionText)
        {
            DeliveryElementDebugInfo di = new DeliveryElementDebugInfo(optionText);
            AddCommonProperties(optionText, di);

            // The default text is stored as it is, so a null default gives a null property value
            // that prints as empty.
            di.AddPropertyWithValue("Value", ValueAsString(optionText.Value));
            di.AddPropertyWithValue("DefaultValue", optionText.DefaultValue);

            return di;
        }

        /// <summary>
        /// Returns the literal "&lt;NULL&gt;" when the Value reports that it holds nothing, so
        /// absent values stand out from empty strings in the log.
        /// </summary>
        private static string ValueAsString(Value value)
        {
            return !value.IsValueNull() ? value.ToString() : "<NULL>";
        }
    }
}
