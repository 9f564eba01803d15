/*
 * Turns a discounted price back into its list price, using the discount factor that the IPC
 * service reports for a price group.
 */
using Cyravex.Business.ProductDefinition.Model.Prices;
using Cyravex.Base.Services;
using System;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Helper
{
    internal static class PriceDisplayHelper
    {
        public static double GetPriceWithoutDiscount (double priceWithDiscount, PriceGroup priceGroup, IIpcService ipcService)
        {
            // A null price group returns 0 before the service is checked, so a null group with a
            // null service does not throw.
            if (null == priceGroup)
            {
                return 0;
            }

            if (null == ipcService)
                throw new ArgumentNullException("ipcService");

            double factorFromIpc = ipcService.GetDiscountFactor (priceGroup);
            // A factor of exactly 1 returns the input unchanged. Otherwise the price is divided by
            // the factor: 80 with a factor of 0.8 gives 100.
            if (Math.Abs (factorFromIpc - 1d) < double.Epsilon)
            {
                return priceWithDiscount;
            }
            return priceWithDiscount / factorFromIpc;
        }
    }
}
