/*
 * Empty marker fact that carries no data, only its type, as an IFact.
 */
namespace Cyravex.Business.SelectionTool.Migration.Facts
{
    using Cyravex.Rule.Fact;

    public class AllDevicesMigratedFact : IFact
    {
    }
}
