namespace Cyravex.SelectionTool.Business.Rules.Facts
{
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.Rule.Fact;

    /// <summary>
    /// Interface definition to resolve Networks without network address
    /// </summary>
    public interface INoNetworkAddressAvailableFact : IFact
    {
        /// <summary>
        /// The network that has no free network address left.
        /// </summary>
        Network Network { get; }
    }
}
