/*
 * Flags input elements whose update fact carries a "DefinedIn" value that differs from the
 * element's current DefinedIn. When1 adds each such element to WhenResults as a constraint. Then1
 * turns every one into a violation carrying the element's name and type.
 */
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.Business.ProductDefinition.Rules
{
    public class DefinedInHasChangedRule : BaseBusinessRule
    {
        public override bool When1()
        {
            foreach ( var updateFact in FactLocator.Resolve<ObjectUpdateFact<InputElement>>( this ) )
            {
                object value;
                if ( updateFact.Properties.TryGetValue( "DefinedIn", out value ) )
                {
                    var inputElement = updateFact.Object;
                    // The property value is cast straight to ProductLevels, so it must hold that
                    // enum type, and an equal value adds nothing.
                    if ( null != inputElement && inputElement.DefinedIn != (Model.ProductLevels)value )
                        WhenResults.Add( new RuleConstraint( inputElement, this ) );
                }
            }

            // The rule fires when at least one element was collected across all update facts.
            return WhenResults.Count > 0;
        }

        public override void Then1()
        {
            foreach ( var whenResult in WhenResults )
            {
                var inputElement = whenResult.Object as InputElement;

                if ( null != inputElement )
                {
                    var constraint = new RuleConstraintViolation( inputElement, this );
                    constraint.InvolvedObjects = new object[] { inputElement.Name, inputElement.Type };
                    ConstraintViolations.Add( constraint );
                }
            }
        }
    }
}
