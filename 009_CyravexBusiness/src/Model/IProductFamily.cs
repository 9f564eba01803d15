namespace Cyravex.Business.Model
{
    /// <summary>
    /// A business object that describes a product family by its name.
    /// </summary>
    public interface IProductFamily : IBusinessObject
    {
    }
}
