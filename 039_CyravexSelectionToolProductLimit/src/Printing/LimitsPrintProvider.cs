/*
 * Supplies the limits section of a device printout, alongside LimitsDetailsPrintProvider. It
 * differs from that provider in its id, its sorting value of 3, its "Limits" header text key and
 * passing false rather than true to CreateLimitsData. Services are looked up once in the
 * constructor through the service locator. A target qualifies only when it is a Device with
 * articles in the solution graph and with the Limits module among its modules. GetPrintData then
 * refreshes the view model for that device and formats its limit items under a header made from
 * the text and the device's identifying text.
 */
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Printing;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Base.Windows.SelectionTool.Printing;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Product.Limits.ViewModel;

namespace Cyravex.SelectionTool.Product.Limits.Printing
{
	/// <summary>
	/// Print function of limits.
	/// </summary>
	internal class LimitsPrintProvider : ISingleContentPrintProvider
	{
		private readonly LimitsViewModel _limitsViewModel;
		private ISolutionGraph _solutionGraph;
		private IProductApplicationService _productApplicationService;
		private ITextAppComponent _textAppComponent;
		private ILocaleAppComponent _localAppComponent;

		public LimitsPrintProvider(LimitsViewModel limitsViewModel)
		{
			_limitsViewModel = limitsViewModel;
			DefineServices();
		}

		public string ProviderId
		{
			get { return "Limits"; }
		}

		public int Sorting
		{
			get { return 3; }
		}

		public bool CanPrint(object printTarget)
		{
			var device = printTarget as Device;
			if (device == null)
				return false;

			if (!_solutionGraph.GetArticles(device).Any())
				return false;

			if (!_productApplicationService.GetModules(device, _solutionGraph).Contains(LimitsViewModel.ApplikationModuleName))
				return false;

			return true;
		}

		private void DefineServices()
		{
			_textAppComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>();
			_productApplicationService = ServiceLocator.Current.GetInstance<IProductApplicationService>();
			_solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
			_localAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
		}

		public PrintData GetPrintData(object printTarget)
		{
			var device = printTarget as Device;
			if (device == null)
				return null;

			// Statistics recording is turned off here. The call still mutates the injected view
			// model's LimitItems, which other users of that instance see.
			_limitsViewModel.Refresh(device, false);

			// build header
			var header = _textAppComponent.GetText("Limits") + ": " + PrintingHelper.GetIdentifiableText(device, _solutionGraph);

			// build data
			var printData = new PrintData(ProviderHelper.CreateLimitsData(_limitsViewModel.LimitItems, _textAppComponent, false, header, _localAppComponent.CurrentCulture), "LimitsData");

			return printData;
		}

		public bool IsDefaultSelected()
		{
			return true;
		}
	}
}
