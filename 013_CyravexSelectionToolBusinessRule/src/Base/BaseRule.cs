/*
 * Abstract root of the selection-tool rules. It exposes the logger, product service, text provider
 * and solution graph, which all come from the FactLocator's global facts. It also offers IsDone
 * and MarkAsDone, which record per rule type that a rule has passed. Then fails early when no
 * product service is registered.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.Text;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
    public abstract class BaseRule : Rule.Rule
    {
        /// <summary>
        /// Caches the first non-null solution graph resolved.
        /// </summary>
        private ISolutionGraph _solutionGraph;

        protected ILogger Logger => FactLocator.ResolveGlobal<ILogger>();
        protected IProductService ProductService => FactLocator.ResolveGlobal<IProductService>();

        protected ISolutionGraph SolutionGraph
        {
            get
            {
                if (_solutionGraph != null)
                {
                    return _solutionGraph;
                }

                // Later calls reuse the cached instance instead of resolving again. A null result
                // is not cached and throws instead.
                _solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

                if (_solutionGraph == null)
                {
                    throw new RuleException(this, "SolutionGraph not set as global fact.");
                }

                return _solutionGraph;
            }
        }

        protected ITextProvider<string> TextProvider { get { return FactLocator.ResolveGlobal<ITextProvider<string>>(); } }

        /// <summary>
        /// True when any passed fact for T is visible in this rule's context. MarkAsDone inserts
        /// such a fact, so the two pair up to guard against running work twice.
        /// </summary>
        protected bool IsDone<T>() where T : IRule { return FactLocator.Resolve<IRulePassedFact<T>>(this).Any(); }
       
        protected void MarkAsDone<T>() where T : IRule { FactLocator.Insert(new RulePassedFact<T>(), this); }

        public override void Then()
        {
            base.Then();

            // Runs after base.Then. ProductService is resolved again here because it is not
            // cached.
            if (ProductService == null)
            {
                throw new RuleException(this, "product service not set as global");
            }
        }
    }
}
