/*
 * Decides whether an article passes a list of conditions that are either exclusions or inclusions.
 * Each condition is checked against article-group membership through the product service when its
 * key is "ArticleGroup", and against the article's own string property of that name otherwise.
 * Every exclusion must pass before any inclusion is looked at, and then a single passing inclusion
 * is enough. An empty list always passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;

namespace Cyravex.SelectionTool.Business.Filters
{
    public static class ConditionEvaluator
    {
        public static bool Evaluate(Article article, IEnumerable<Condition> conditions, IProductService productService)
        {
            // The sequence is materialised once so that the count check and the two filtered loops
            // all enumerate the same items.
            List<Condition> conditionsList = conditions.ToList();
            if(conditionsList.Count == 0)
                return true;

            // An exclusion fails when the article matches it, and the whole evaluation then fails
            // at once, whatever inclusions follow.
            IEnumerable<Condition> exclusionConditions = conditionsList.Where(conditionItem => conditionItem.Type == "Exclusion");
            foreach(Condition condition in exclusionConditions)
            {
                bool evaluated = condition.Key == "ArticleGroup"
                    ? EvaluateArticleGroup(article, condition, productService)
                    : EvaluatePropertyContainer(article, condition);
                if(evaluated == false)
                    return false;
            }
            // Inclusions are OR-ed: the first match returns true. If the list holds exclusions but
            // no inclusions, the result is false even when every exclusion passed.
            IEnumerable<Condition> inclusionConditions = conditionsList.Where(conditionItem => conditionItem.Type == "Inclusion");
            foreach(Condition condition in inclusionConditions)
            {
                bool evaluated = condition.Key == "ArticleGroup"
                    ? EvaluateArticleGroup(article, condition, productService)
                    : EvaluatePropertyContainer(article, condition);
                if(evaluated)
                    return true;
            }
            return false;
        }

        private static bool EvaluateArticleGroup(Article article, Condition condition, IProductService productService)
        {
            bool isMember = productService.IsMemberOfArticleGroup(article.Mlfb, condition.Value);
            switch(condition.Type)
            {
                case "Exclusion":
                    if(isMember)
                        return false;
                    break;
                case "Inclusion":
                    if(isMember)
                        return true;
                    return false;
                default:
                    throw new Exception("ConditionEvaluator: Condition.Type unknown " + condition.Type);
            }
            return true;
        }

        /// <summary>
        /// An article that lacks the property, or whose property is not a string, fails the
        /// condition whatever its type, so a missing property also fails an exclusion. Values are
        /// compared with ordinal string equality, so "Red" does not match "red".
        /// </summary>
        private static bool EvaluatePropertyContainer(Article article, Condition condition)
        {
            string value = article.GetProperty(condition.Key) as string;
            if(value != null)
            {
                switch(condition.Type)
                {
                    case "Exclusion":
                        if(value == condition.Value)
                            return false;
                        break;
                    case "Inclusion":
                        if(value == condition.Value)
                            return true;
                        return false;
                    default:
                        throw new Exception("ConditionEvaluator: Condition.Type unknown " + condition.Type);
                }
                return true;
            }
            return false;
        }
    }
}
