/*
 * Business object exposing its product type as a read-only string.
 */
namespace Cyravex.Business.Model
{
    public interface IProduct : IBusinessObject
    {
        string ProductType { get; }
    }    
}
