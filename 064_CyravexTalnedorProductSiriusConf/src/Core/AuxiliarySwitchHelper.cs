/*
 * Decides whether an auxiliary switch is needed by comparing requested contact counts with the
 * maximum an article's property allows.
 */
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.Services;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core
{
	public static class AuxiliarySwitchHelper
	{
		public static bool NeedsAuxiliarySwitch(IBaseProductService service, string mlfb, string noPropertyKey, string ncPropertyKey, int noCount,
			int ncCount)
		{
			// A null key counts as a maximum of 0, so any positive request exceeds it.
			var maxNo = noPropertyKey == null ? 0 : UnitHelper.GetNumericValue(service, noPropertyKey, mlfb);
			var auxiliarySwitchRequired = NeedsAuxiliarySwitch(service, mlfb, ncPropertyKey, ncCount);

			// For example, 3 requested against a maximum of 2 returns true even when the second
			// count fits.
			return noCount > maxNo || auxiliarySwitchRequired;
		}

		public static bool NeedsAuxiliarySwitch(IBaseProductService service, string mlfb, string modulePropertyKey,
			int requestedCount)
		{
			var max = modulePropertyKey == null ? 0 : UnitHelper.GetNumericValue(service, modulePropertyKey, mlfb);

			return requestedCount > max;
		}
	}
}
