/*
 * Two wizard selection types, numbered 0 and 1 by declaration order.
 */
namespace Cyravex.Business.ProductDefinition.Model
{
    public enum SelectionTypes
    {
        SimpleWizard,
        ComplexWizard
    }
}
