/*
 * Carries what the smart filter popup needs from its caller: the service parameter that selects
 * filters and articles, and the callback that creates the chosen article.
 */
using System;

using Cyravex.Business.SelectionTool.Model.SmartFilters;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SmartFilter.Models
{
    public class SmartFilterParameter
    {
        public SmartFilterParameter(SmartFilterServiceParameter smartFilterServiceParameter, Action<string, bool> createArticleWithMultiplierAction)
        {
            SmartFilterServiceParameter = smartFilterServiceParameter;
            CreateArticleWithMultiplierAction = createArticleWithMultiplierAction;
        }

        /// <summary>
        /// Receives the selected article's MLFB and a flag that SmartFilterViewModel sets to true
        /// only for its multiple-articles command. It may be null, because the caller invokes it
        /// with a null-conditional.
        /// </summary>
        public Action<string, bool> CreateArticleWithMultiplierAction { get; private set; }
        public SmartFilterServiceParameter SmartFilterServiceParameter { get; set; }
    }
}
