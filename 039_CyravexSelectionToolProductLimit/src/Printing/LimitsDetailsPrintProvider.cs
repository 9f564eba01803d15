/*
 * Supplies the detailed limits section of a device printout. The constructor resolves the text,
 * product application, solution graph and locale services once through the service locator, so
 * they must be registered before the provider is built. CanPrint accepts only a Device that has
 * articles in the solution graph and has the Limits module among its modules. GetPrintData
 * refreshes the injected LimitsViewModel for that device and turns its limit items into one titled
 * data block. It differs from LimitsPrintProvider only in its id, its sorting value, its header
 * text key and the true flag it passes to CreateLimitsData.
 */
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Printing;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Base.Windows.SelectionTool.Printing;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.Limits.ViewModel;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Product.Limits.Printing
{
	/// <summary>
	/// Print function of detail limits.
	/// </summary>
	internal class LimitsDetailsPrintProvider : ISingleContentPrintProvider
	{
		/// <summary>
		/// Injected rather than owned, so each GetPrintData call rebuilds this instance's
		/// LimitItems for the printed device, and every other user of the instance sees the change.
		/// </summary>
		private readonly LimitsViewModel _limitsViewModel;
		private ITextAppComponent _textAppComponent;
		private IProductApplicationService _productApplicationService;
		private ISolutionGraph _solutionGraph;
		private ILocaleAppComponent _localAppComponent;

		public LimitsDetailsPrintProvider(LimitsViewModel limitsViewModel)
		{
			_limitsViewModel = limitsViewModel;
			DefineServices();
		}

		public string ProviderId
		{
			get { return "LimitsDetails"; }
		}

		public int Sorting
		{
			get { return 4; }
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

			// Passing false for setStatistics keeps a printout from recording a usage event for
			// the Limits app.
			_limitsViewModel.Refresh(device, false);

			// build header
			var header = _textAppComponent.GetText("Limits.Details") + ": " + PrintingHelper.GetIdentifiableText(device, _solutionGraph);

			// build data
			var printData = new PrintData(ProviderHelper.CreateLimitsData(_limitsViewModel.LimitItems, _textAppComponent, true, header, _localAppComponent.CurrentCulture), "DetailsLimitsData");

			return printData;
		}

		public bool IsDefaultSelected()
		{
			return true;
		}
	}
}
