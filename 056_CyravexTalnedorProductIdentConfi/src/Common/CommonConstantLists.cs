/*
 * Puts the two reader communication type text ids, module and other, into one fixed array for
 * iteration.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.Common
{
    internal struct CommonConstantLists
    {
        public static readonly string[] CommunicationTypes =
        {
            CommonConstants.CommunicationPage.ReaderCommunicationType.CommunicationModule,
            CommonConstants.CommunicationPage.ReaderCommunicationType.Other
        };
    }
}
