/*
 * Business object exposing a read-only Mlfb and a settable ProposedOrderQuantity.
 */
namespace Cyravex.Business.Model
{
    public interface IArticle : IBusinessObject
    {
        string Mlfb { get; }
        int ProposedOrderQuantity { get; set; }
    }
}
