/*
 * Applies property removals and property updates from UpdateBusinessObjectPorperty entries to
 * graph elements, and collects the objects the rules must then check. Both public methods skip
 * entries whose business object is not a GraphElement and stamp the last write time on
 * Identifiable elements. For an Article they add its parent Device and parent ArticleContainer to
 * rulesTargets; for any other element they add the element itself. UpdateProperties also routes an
 * IsOrder update through UpdateIsOrderProperty. That method copies the parsed flag to the articles
 * of a device or article container before the property is set on the element itself.
 */
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Graph;
using System;
using System.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Helpers
{
    public static class UpdatePropertiesHelper
    {
        /// <summary>
        /// The caller's rulesTargets set is filled in place; an empty input leaves it unchanged.
        /// </summary>
        public static void RemoveProperties(IEnumerable<UpdateBusinessObjectPorperty> propertiesToRemove, ISolutionGraph graph, HashSet<object> rulesTargets)
        {
            foreach (var updateBusinessObject in propertiesToRemove)
            {
                var graphElement = updateBusinessObject.BusinessObject as GraphElement;
                if (null == graphElement)
                {
                    continue;
                }

                graphElement.RemoveProperty(updateBusinessObject.PropertyKey);

                if (graphElement is Identifiable)
                {
                    BusinessCommandHelper.UpdateLastWriteTime(graph, (Identifiable)graphElement);
                }

                //Wenn Artikel aktualisiert wird, dann ist der Parent die zu prüfende Instanz, da die meisten Regeln/Validatoren auf Hardware-Einheiten setzen.
                if (graphElement is Article)
                {
                    // Both parents are looked up independently, so an article may add one, both or
                    // neither; a null parent is skipped.
                    var parentDevice = graph.GetParent<Device>(graphElement);
                    if (null != parentDevice)
                    {
                        rulesTargets.Add(parentDevice);
                    }

                    var parentArticleContainer = graph.GetParent<ArticleContainer>(graphElement);
                    if (null != parentArticleContainer)
                    {
                        rulesTargets.Add(parentArticleContainer);
                    }
                }
                else
                {
                    rulesTargets.Add(graphElement);
                }
            }
        }

        /// <summary>
        /// Throws CommandException for a null entry, a null business object or a null IsOrder
        /// value. Any other key, or a value whose string is not a bool, returns without changing
        /// anything.
        /// </summary>
        private static void UpdateIsOrderProperty(UpdateBusinessObjectPorperty updateBusinessObject, ISolutionGraph graph)
        {
            if (updateBusinessObject == null)
                throw new CommandException("could not change isOrder property", new ArgumentNullException("updateBusinessObject"));

            var bo = updateBusinessObject.BusinessObject;
            if (bo == null)
                throw new CommandException("could not change isOrder property", new CommandException("business object is null"));

            if (updateBusinessObject.PropertyKey != "IsOrder")
                return;

            var propertyValue = updateBusinessObject.PropertyValue;
            if (propertyValue == null)
                throw new CommandException("could not change isOrder property", new CommandException("isOrder property is null"));

            bool updatedIsOrder;
            // Boolean.TryParse accepts "True" or "false" in any letter case. A value such as "1"
            // fails and leaves the articles untouched.
            if (!Boolean.TryParse(propertyValue.ToString(), out updatedIsOrder))
                return;

            var articles = new List<Article>();
            var device = bo as Device;
            var articleContainer = bo as ArticleContainer;
            // A business object that is neither a Device nor an ArticleContainer yields an empty
            // list, so no article flag changes.
            if (null != device)
            {
                articles.AddRange(DeviceHelper.GetArticles<Article>(graph, device, false));
            }
            else if (null != articleContainer)
            {
                articles.AddRange(ArticleContainerHelper.GetArticles<Article>(graph, articleContainer, false));
            }

            foreach (var article in articles)
            {
                article.IsOrder = updatedIsOrder;
            }
        }

        public static void UpdateProperties(IEnumerable<UpdateBusinessObjectPorperty> updateBusinessObjectsPorperties, ISolutionGraph graph, HashSet<object> rulesTargets)
        {
            foreach (var updateBusinessObject in updateBusinessObjectsPorperties)
            {
                var graphElement = updateBusinessObject.BusinessObject as GraphElement;
                if (null == graphElement)
                {
                    continue;
                }

                // The copy to articles runs before SetProperty. If the value does not parse, the
                // raw value is still written to the element below.
                if (updateBusinessObject.PropertyKey == "IsOrder")
                {
                    UpdateIsOrderProperty(updateBusinessObject, graph);
                }

                graphElement.SetProperty(updateBusinessObject.PropertyKey, updateBusinessObject.PropertyValue);
                

                // The write time is stamped only on Identifiable elements; other graph elements
                // change without a timestamp.
                if (graphElement is Identifiable)
                {
                    BusinessCommandHelper.UpdateLastWriteTime(graph, (Identifiable)graphElement);
                }

                //Wenn Artikel aktualisiert wird, dann ist der Parent die zu prüfende Instanz, da die meisten Regeln/Validatoren auf Hardware-Einheiten setzen.
                if (graphElement is Article)
                {
                    var parentDevice = graph.GetParent<Device>(graphElement);
                    if (null != parentDevice)
                    {
                        rulesTargets.Add(parentDevice);
                    }

                    var parentArticleContainer = graph.GetParent<ArticleContainer>(graphElement);
                    if (null != parentArticleContainer)
                    {
                        rulesTargets.Add(parentArticleContainer);
                    }
                }
                else
                {
                    // Non-article elements, including a device whose articles just took the
                    // IsOrder flag, are themselves the rules target.
                    rulesTargets.Add(graphElement);
                }
            }
        }
    }
}
