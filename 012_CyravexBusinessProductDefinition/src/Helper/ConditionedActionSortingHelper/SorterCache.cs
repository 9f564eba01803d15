/*
 * Caches three look-ups against one product definition graph: the article option of an option
 * value, the ordered articles of an option, and the count-articles operands among the graph's
 * edges. Each cache is filled on first request and never cleared, so an existing instance does not
 * see later changes to the graph. The operand list is loaded lazily, on the first Article passed
 * to GetCountArticlesOperandsReadingFrom, which then filters it through GetArticles.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.Structure;

namespace Cyravex.Business.ProductDefinition.Helper.ConditionedActionSortingHelper
{
    /// <summary>
    /// Remembers the graph look-ups the <see cref="ConditionedActionSorter"/> repeats for one graph.
    /// </summary>
    internal class SorterCache
    {
        private readonly IProductDefinitionGraph _graph;
        private readonly Dictionary<ArticleOptionValue, ArticleOption> _articleOptions = new Dictionary<ArticleOptionValue, ArticleOption>();
        private readonly Dictionary<ArticleOption, List<Model.Article.Article>> _articles = new Dictionary<ArticleOption, List<Model.Article.Article>>();
        private List<CountArticlesOperand> _countArticlesOperands;

        public SorterCache(IProductDefinitionGraph graph)
        {
            _graph = graph;
        }

        public ArticleOption GetArticleOption(ArticleOptionValue optionValue)
        {
            ArticleOption option;
            // Whatever the graph returns is stored, so the graph is asked at most once per option
            // value.
            if (!_articleOptions.TryGetValue(optionValue, out option))
            {
                option = _graph.GetArticleOption(optionValue);
                _articleOptions.Add(optionValue, option);
            }

            return option;
        }

        public IEnumerable<Model.Article.Article> GetArticles(ArticleOption option)
        {
            List<Model.Article.Article> articles;
            if (!_articles.TryGetValue(option, out articles))
            {
                // Keeps only the article half of each tuple, in the order the graph returns them.
                articles = _graph.GetOrderedArticles(option).Select(tuple => tuple.Item1).ToList();
                _articles.Add(option, articles);
            }

            return articles;
        }

        /// <summary>
        /// The count-articles operands whose sum includes the given article: it belongs to the
        /// operand's article option and its Mlfb matches the operand's regular expression.
        /// </summary>
        public IEnumerable<Operand> GetCountArticlesOperandsReadingFrom(InputElement node)
        {
            var article = node as Model.Article.Article;
            if (article == null)
            {
                // A node that is not an Article reads from no operand, and the operand list stays
                // unloaded.
                return Enumerable.Empty<Operand>();
            }

            if (_countArticlesOperands == null)
            {
                _countArticlesOperands = _graph.Edges.OfType<CountArticlesOperand>().ToList();
            }

            // Only operands whose Target is an ArticleOption count. For example, an operand on the
            // option that holds the article, with a pattern matching its Mlfb, is returned, while
            // the same operand on another option is not. A new Regex is built for each candidate
            // operand on every call, and ToList fixes the result before it is returned.
            return _countArticlesOperands
                .Where(operand => operand.Target is ArticleOption
                                  && GetArticles((ArticleOption)operand.Target).Contains(article)
                                  && new Regex(operand.ConstantValue).IsMatch(article.Mlfb))
                .ToList();
        }
    }
}
