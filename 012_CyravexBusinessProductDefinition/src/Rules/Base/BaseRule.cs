/*
 * Gives rules the same severity, naming and When/Then forwarding as the business base rule, but
 * without the auto-rule gate. When requires only the base check and then When1.
 */
using Cyravex.Business.ProductDefinition.Model;

namespace Cyravex.Business.ProductDefinition.Rules.Base
{
    public abstract class BaseRule : Rule.Rule
    {
        protected BaseRule()
        {
            RuleType = RuleTypes.Error.ToString();
            // The name is the runtime subclass name, so each derived rule reports under its own
            // class name.
            Name = GetType().Name;
        }

        public override bool When()
        {
            if (base.When() == false)
            {
                return false;
            }

            if (When1() == false)
            {
                return false;
            }

            return true;
        }

        public override void Then()
        {
            Then1();
        }

        public abstract bool When1();

        public abstract void Then1();
    }
}
