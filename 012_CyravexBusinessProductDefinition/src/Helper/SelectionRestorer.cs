/*
 * Restores a product configuration from a list of article MLFBs by setting option values on a
 * product definition graph and running a ConditionedActionProcessor after each one.
 * RestoreSelection is the only entry point and must run first, since it stores the graph and
 * processor in the fields every other method reads. It resets each option list to its unreferenced
 * value and makes every group visible. It then selects article option values for the known MLFBs
 * and recomputes which groups are shown by default. Two sets shared between the helpers track the
 * covered article options and the groups touched by a restore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.ProductDefinition.Services;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;
using Cyravex.Business.ProductDefinition.Model.Article;

namespace Cyravex.Business.ProductDefinition.Helper {
    public class SelectionRestorer {
        /// <summary>
        /// Article options already given a value in the current restore, so a later article never
        /// overwrites one of them.
        /// </summary>
        private readonly ISet<ArticleOption> _coveredArticleOptions = new HashSet<ArticleOption>();
        /// <summary>
        /// Groups whose article option was selected; they and their containing groups end up
        /// DefaultVisible.
        /// </summary>
        private readonly HashSet<Group> _restoreGroups = new HashSet<Group>();

        private ConditionedActionProcessor _processor;
        private IProductDefinitionGraph _productDefinitionGraph;

        /// <summary>
        /// Duplicate MLFBs collapse into one pair whose Count is how often the MLFB appeared, so
        /// ["A","A","B"] gives A with 2 and B with 1. Pairs are ordered by ascending priority, so
        /// articles with fewer option values are handled first, and MLFBs with no matching article
        /// are dropped.
        /// </summary>
        private IEnumerable<ArticleCountPair> GetArticleCountPairs(IEnumerable<string> articleMlfbs) {
            var articleMlfbPairs = from mlfb in articleMlfbs
                group mlfb by mlfb
                into grouping
                orderby GetPriorityByMlfb(grouping.Key)
                select grouping;

            var allArticles = _productDefinitionGraph.GetArticles().ToList();
            foreach (var group in articleMlfbPairs) {
                var article = allArticles.FirstOrDefault(a => a.Mlfb == group.Key);
                if (null == article) {
                    continue;
                }

                yield return new ArticleCountPair {
                    Article = article,
                    Count = group.Count()
                };
            }
        }

        private static IEnumerable<ArticleOptionValue> GetArticleOptionValues(IXNode article) {
            return article.GetIncomingEdges(AggregationType.SingularComposition)
                .Select(edge => edge.Source)
                .OfType<ArticleOptionValue>();
        }

        /// <summary>
        /// The none value of an option list is its first value with no incoming SingularComposition
        /// edge from an Operand; a list whose values are all referenced yields nothing.
        /// </summary>
        private IEnumerable<Tuple<OptionList, OptionListValue>> GetNoneValues() {
            var optionLists = _productDefinitionGraph.GetInputElements<OptionList>();
            foreach (var optionList in optionLists) {
                var noneValue =
                    _productDefinitionGraph.GetOptionListValuesFromOption(optionList)
                        .FirstOrDefault(value => !IsReferenced(value));
                if (null != noneValue) {
                    yield return new Tuple<OptionList, OptionListValue>(optionList, noneValue);
                }
            }
        }

        /// <summary>
        /// Priority is the number of ArticleOptionValue sources on the article's incoming
        /// SingularComposition edges, or 0 for an unknown MLFB.
        /// </summary>
        private int GetPriorityByMlfb(string mlfb) {
            var article = _productDefinitionGraph.GetArticles().FirstOrDefault(a => a.Mlfb == mlfb);
            if (null == article) {
                return 0;
            }

            return article.GetIncomingEdges(AggregationType.SingularComposition)
                .Count(edge => edge.Source is ArticleOptionValue);
        }

        private bool HasSelectedArticle(ArticleOption articleOption) {
            return _coveredArticleOptions.Contains(articleOption);
        }

        private static bool IsReferenced(InputElement inputElement) {
            return inputElement.GetIncomingEdges(AggregationType.SingularComposition).OfType<Operand>().Any();
        }

        /// <summary>
        /// Walks breadth first along ContainedBy edges to every enclosing group of the node and
        /// sets Visible on each.
        /// </summary>
        private void MakeContainingGroupsVisible(IXNode node) {
            var containingGroups = Search<IXGraph, IXNode, IXEdge>.BreathFirst
                .IncomingNodes(_productDefinitionGraph, node, AggregationType.ContainedBy, null)
                .OfType<Group>();
            foreach (var group in containingGroups) {
                ProcessorValueHelper.SetBusinessObjectValue(_productDefinitionGraph, group,
                    nameof(Group.Visible), true, true);
            }
        }

        private void RestoreDefaults() {
            foreach (var tuple in GetNoneValues()) {
                SelectOptionListValue(tuple.Item1, tuple.Item2);
            }

            var groups = _productDefinitionGraph.GetInputElements<Group>();
            foreach (var group in groups) {
                ProcessorValueHelper.SetBusinessObjectValue(_productDefinitionGraph, group,
                    nameof(Group.Visible), true, true);
            }
        }

        public void RestoreSelection(IEnumerable<string> orderedArticleMlfbs,
            IProductDefinitionGraph productDefinitionGraph, ConditionedActionProcessor processor) {
            _productDefinitionGraph = productDefinitionGraph;
            _processor = processor;
            RestoreDefaults();
            // Materialized so the empty check and the later loop share one enumeration.
            var articleCountPairs = GetArticleCountPairs(orderedArticleMlfbs).ToList();
            if (articleCountPairs.Any()) {
                RestoreSelectionForArticles(articleCountPairs);
            } else {
                RestoreVisibilityForFirstDefaultSelection();
            }
        }

        /// <summary>
        /// Each article option value can fill one article option until the MLFB's count is used up,
        /// so with a count of 2 and three selectable values, the first two are selected and the
        /// third is skipped. A value is also skipped when its option is already covered or when
        /// VisibilitySetter.Run returns false, and such skips do not use up the count.
        /// </summary>
        private void RestoreSelectionForArticle(ArticleCountPair articleCountPair) {
            var articleOptionValues = GetArticleOptionValues(articleCountPair.Article);
            var articleCount = articleCountPair.Count;
            foreach (var articleOptionValue in articleOptionValues) {
                var articleOption = _productDefinitionGraph.GetArticleOption(articleOptionValue);
                if (0 >= articleCount || HasSelectedArticle(articleOption)) {
                    continue;
                }

                var visibilitySetter = new VisibilitySetter(_productDefinitionGraph, _processor, articleOption);
                if (!visibilitySetter.Run()) {
                    continue;
                }

                var group = _productDefinitionGraph.GetGroup(articleOption);
                _restoreGroups.Add(group);
                SelectArticle(articleOption, articleOptionValue);
                --articleCount;
            }
        }

        private void RestoreSelectionForArticles(IEnumerable<ArticleCountPair> articleCountPairs) {
            _coveredArticleOptions.Clear();
            _restoreGroups.Clear();
            foreach (var articleCountPair in articleCountPairs) {
                RestoreSelectionForArticle(articleCountPair);
            }

            // Every group is first hidden by default, so only the groups reached below, the
            // restored ones and the groups containing them, stay DefaultVisible.
            var groups = _productDefinitionGraph.GetInputElements<Group>();
            foreach (var group in groups) {
                ProcessorValueHelper.SetBusinessObjectValue(_productDefinitionGraph, group,
                    nameof(Group.DefaultVisible), false, true);
            }

            foreach (var group in _restoreGroups) {
                ProcessorValueHelper.SetBusinessObjectValue(_productDefinitionGraph, group,
                    nameof(Group.DefaultVisible), true, true);
                var containingGroups = Search<IXGraph, IXNode, IXEdge>.BreathFirst
                    .IncomingNodes(_productDefinitionGraph, group, AggregationType.ContainedBy, null)
                    .OfType<Group>();
                foreach (var containingGroup in containingGroups) {
                    ProcessorValueHelper.SetBusinessObjectValue(_productDefinitionGraph, containingGroup,
                        nameof(Group.DefaultVisible), true, true);
                }
            }

            // Cleared again so a later call starts without covered options; _restoreGroups is
            // cleared at the start of each restore.
            _coveredArticleOptions.Clear();
        }

        /// <summary>
        /// Used only when no MLFB matched an article: the first option list that has a none value
        /// gets its containing groups shown.
        /// </summary>
        private void RestoreVisibilityForFirstDefaultSelection() {
            var firstNoneValue = GetNoneValues().FirstOrDefault();
            if (null != firstNoneValue) {
                MakeContainingGroupsVisible(firstNoneValue.Item1);
            }
        }

        /// <summary>
        /// The option is marked covered before processing, so HasSelectedArticle already sees it in
        /// later iterations.
        /// </summary>
        private void SelectArticle(ArticleOption articleOption, ArticleOptionValue articleOptionValue) {
            _coveredArticleOptions.Add(articleOption);
            ProcessorValueHelper.SetOptionValue(_productDefinitionGraph, articleOption, null, articleOptionValue, 1, true);
            _processor.Process(articleOption);
        }

        private void SelectOptionListValue(OptionList optionList, OptionListValue optionListValue) {
            ProcessorValueHelper.SetOptionValue(_productDefinitionGraph, optionList, true, optionListValue, 0, true);
            _processor.Process(optionList);
        }

        /// <summary>
        /// One known article and how many times its MLFB occurred in the input.
        /// </summary>
        private struct ArticleCountPair {
            public Model.Article.Article Article;
            public int Count;
        }
    }
}
