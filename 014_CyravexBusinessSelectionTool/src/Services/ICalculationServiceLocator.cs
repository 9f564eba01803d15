using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Services
{
	/// <summary>
	/// Hands out a calculation service and a details service chosen per DeviceType, plus a Dc24Volt
	/// calculation service that needs only the product service.
	/// </summary>
	public interface ICalculationServiceLocator
	{
		ICalculationService GetCalculationService(DeviceType deviceType, IProductService productService);
		ICalculationDetailsService GetCalculationDetailsService(DeviceType deviceType, IProductService productService);
		IDc24VoltCalculationService GetDc24VoltCalculationService(IProductService productService);
	}
}
