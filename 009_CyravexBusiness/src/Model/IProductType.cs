/*
 * Business object with a read-only ProductType string, like IProduct declares.
 */
namespace Cyravex.Business.Model
{
    public interface IProductType : IBusinessObject
    {
        string ProductType { get; }
    }
}
