/*
 * Shows the outcome of a migration run. Refresh first publishes the finish, then takes the rules
 * engine's migration candidates whose source is among the identifiables given at construction, and
 * selects the first of them. Selecting a candidate drives the rest: it resets the price state, may
 * start an asynchronous price lookup for the candidate's articles, and rebuilds the two summary
 * areas (device details, then warnings). The error flag, the warning flag and the warning count
 * are worked out on each read from the engine's constraint violations. Only violations on the
 * selected candidate's devices and their modules are counted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Globalization;
using Cyravex.Business.SelectionTool.Migration.Helper;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.Services;
using Cyravex.Collections;
using Cyravex.Logging;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Product.MigrationWizard.Core;
using Cyravex.SelectionTool.Product.MigrationWizard.ViewModels.Details;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.MigrationWizard.ViewModels
{
	public class MigrationResultViewModel : MigrationAreaViewModelBase
	{
		private ICommercialService _commercialService;
		/// <summary>
		/// Sources whose candidates are listed; also passed on when the finish is published.
		/// </summary>
		private Identifiable[] _identifiables;
		/// <summary>
		/// Supplies both the candidates and the constraint violations; Dispose sets it to null, so
		/// the computed properties cannot be read after that.
		/// </summary>
		private RulesEngine _migrationEngine;
		private ObservableCollection<MigrationCandidate> _migrationResults;
		private MigrationWizardModel _migrationWizardModel;
		private string _priceMessage;
		private MigrationCandidate _selectedMigrationResult;
		private SummaryDetailsViewModelBase _selectedSummaryDetails;
		private ObservableCollection<SummaryDetailsViewModelBase> _summaryDetailAreas;
		private string _totalPrice;

		/// <summary>
		/// These are text ids, not display text; PriceMessage holds one of them or null.
		/// </summary>
		public const string CalculatingPriceTextId = "Migration.Result.CalculatingPrices";
		public const string IncompletePriceTextId = "Migration.Result.PricesIncomplete";
		public const string TotalPriceUnvailableTextId = "Migration.Result.PriceNotAvailable";

		public MigrationResultViewModel(RulesEngine migrationEngine, MigrationWizardModel migrationWizardModel,
			params Identifiable[] identifiables)
		{
			_migrationEngine = migrationEngine;
			_identifiables = identifiables;
			_migrationWizardModel = migrationWizardModel;

			IsEnabled = true;

			// Must follow the model assignment, because a missing service is logged through
			// Logger, which reads _migrationWizardModel.
			RegistServices();

			WarningsDoubleClickedCommand = new DelegateCommand(OnWarningsDoubleClicked);
		}

		public bool HasErrors
		{
			get
			{
				return RuleConstraintViolations != null && RuleConstraintViolations.Any(rcv => rcv.Rule.RuleType == "Error");
			}
		}

		public bool HasWarnings
		{
			// Warnings are hidden whenever an error exists, so HasErrors and HasWarnings are never
			// both true.
			get { return RuleConstraintViolations != null && RuleConstraintViolations.Any(rcv => rcv.Rule.RuleType == "Warning") && !HasErrors; }
		}

		public bool IsMember
		{
			// False when the service locator gave no commercial service; in that case no price
			// lookup is made.
			get { return _commercialService != null && _commercialService.IsMember(); }
		}

		protected ILogger Logger
		{
			get { return _migrationWizardModel.Logger; }
		}

		public ObservableCollection<MigrationCandidate> MigrationResults
		{
			// Created on first read, so callers never get null.
			get { return _migrationResults ?? (_migrationResults = new ObservableCollection<MigrationCandidate>()); }
		}

		public string PriceMessage
		{
			get { return _priceMessage; }
			set
			{
				_priceMessage = value;
				RaisePropertyChanged(() => PriceMessage);
			}
		}

		public IEnumerable<RuleConstraintViolation> RuleConstraintViolations
		{
			get
			{
				// Nothing is cached: each read filters the engine's full violation list again for
				// the current candidate.
				if (SelectedMigrationResult == null)
				{
					return null;
				}

				var candidateDevices = SelectedMigrationResult.SolutionGraph.GetIdentifiables<Device>();

				return ConstraintsForCandidateDevicesWithModules(SelectedMigrationResult.SolutionGraph, candidateDevices);
			}
		}

		public string SelectedMigrationName
		{
			get
			{
				if (SelectedMigrationResult == null)
				{
					return null;
				}

				// The first device in the candidate's graph counts as the target, and a rename is
				// written straight onto that device.
				var targetDevice = SelectedMigrationResult.SolutionGraph.GetIdentifiables<Device>().FirstOrDefault();
				return targetDevice != null ? targetDevice.Name : null;
			}
			set
			{
				// Null, empty and whitespace-only names are ignored, so the device keeps its old
				// name; for example, "  X1 " is stored as "X1".
				if (string.IsNullOrEmpty(value))
				{
					return;
				}

				var name = value.Trim();
				if (string.IsNullOrEmpty(name))
				{
					return;
				}

				if (SelectedMigrationResult == null)
				{
					return;
				}

				var targetDevice = SelectedMigrationResult.SolutionGraph.GetIdentifiables<Device>().FirstOrDefault();
				if (null == targetDevice)
				{
					return;
				}

				targetDevice.Name = name;

				RaisePropertyChanged(() => SelectedMigrationName);
			}
		}


		public MigrationCandidate SelectedMigrationResult
		{
			get { return _selectedMigrationResult; }
			set
			{
				// There is no equality check, so assigning the same candidate again still starts a
				// new price request and rebuilds the summary areas.
				_selectedMigrationResult = value;

				RefreshMigrationProperties();
				RefreshSummaryAreas();

				RaisePropertyChanged(() => SelectedMigrationResult);
				RaisePropertyChanged(() => SelectedMigrationName);
				RaisePropertyChanged(() => RuleConstraintViolations);
				RaisePropertyChanged(() => SelectedMigrationWidth);
			}
		}

		public string SelectedMigrationWidth
		{
			get
			{
				if (SelectedMigrationResult == null || SelectedMigrationResult.SolutionGraph == null)
				{
					return string.Empty;
				}

				// The locator is only checked here, not used; if it is null, the width is empty.
				var calcServiceLocator = ServiceLocator.Current.GetInstance<ICalculationServiceLocator>();
				if (calcServiceLocator == null)
				{
					return string.Empty;
				}

				var standDevice = SelectedMigrationResult.SolutionGraph.GetIdentifiables<Device>().FirstOrDefault();
				if (null == standDevice)
				{
					return string.Empty;
				}

				// The modules' total width is converted to millimetres and shown with a " mm"
				// suffix.
				var width = CalculationHelper.CalculateDimensionModulesWidth(standDevice, SelectedMigrationResult.SolutionGraph, _migrationWizardModel.ProductService).ValueWithUnit;
				return string.Format("{0} mm", width.AsUnit(Units.Unit.MilliMeter).AsDisplayValue(null, false));
			}
		}

		public SummaryDetailsViewModelBase SelectedSummaryDetails
		{
			get { return _selectedSummaryDetails; }
			set
			{
				// Also re-announces the error and warning flags and the count. The candidate
				// setter does not raise these, so bindings pick up new values when
				// RefreshSummaryAreas sets a fresh details area.
				if (Equals(value, _selectedSummaryDetails))
				{
					return;
				}
				_selectedSummaryDetails = value;
				RaisePropertyChanged(() => SelectedSummaryDetails);
				RaisePropertyChanged(() => HasErrors);
				RaisePropertyChanged(() => HasWarnings);
				RaisePropertyChanged(() => WarningsCount);
			}
		}

		protected ISolutionGraph SolutionGraph
		{
			get { return _migrationWizardModel.SolutionGraph; }
		}

		public ObservableCollection<SummaryDetailsViewModelBase> SummaryDetailAreas
		{
			get { return _summaryDetailAreas; }
			set
			{
				if (Equals(value, _summaryDetailAreas))
				{
					return;
				}
				_summaryDetailAreas = value;
				RaisePropertyChanged(() => SummaryDetailAreas);
			}
		}

		public string TargetDeviceType
		{
			get
			{
				if (SelectedMigrationResult == null || SelectedMigrationResult.SolutionGraph == null)
				{
					return string.Empty;
				}
				var locale = ServiceLocator.Current.GetInstance<ILocaleAppComponent>().CurrentCulture;
				// Expects at least one device in the graph, because First throws when there is
				// none.
				var targetDevice = SelectedMigrationResult.SolutionGraph.GetIdentifiables<Device>().First();
				return _migrationWizardModel.ProductService.GetIdText(targetDevice.DeviceTypeId, locale, false);
			}
		}

		public string TotalPrice
		{
			get { return _totalPrice; }
			set
			{
				_totalPrice = value;
				RaisePropertyChanged(() => TotalPrice);
			}
		}

		public int WarningsCount
		{
			// Count runs the violation query once more.
			get { return RuleConstraintViolations != null ? RuleConstraintViolations.Count() : 0; }
		}

		public DelegateCommand WarningsDoubleClickedCommand { get; set; }

		private IEnumerable<RuleConstraintViolation> ConstraintsForCandidateDevicesWithModules(ISolutionGraph solutionGraph,
			IEnumerable<Device> candidateDevices)
		{
			// This query is deferred and covers each device's modules plus the devices themselves.
			// Any runs it again for every violation, and matches with ==.
			var modulesAndDevices =
				candidateDevices.SelectMany(dev => DeviceHelper.GetArticles<Module>(solutionGraph, dev, false)).Concat(candidateDevices.OfType<Identifiable>());

			return _migrationEngine.ConstraintViolations.Where(cv => modulesAndDevices.Any(id => id == cv.Object));
		}

		public override void Dispose()
		{
			base.Dispose();

			_migrationEngine = null;
			_identifiables = null;
			_migrationResults = null;
			_selectedMigrationResult = null;
			_migrationWizardModel = null;
			_commercialService = null;
			_totalPrice = null;
			_priceMessage = null;
		}

		private void OnCommercialDataCallback(IEnumerable<CommercialData> commercialDatas, IEnumerable<Article> articles)
		{
			// Cleared first, so a complete reply leaves no message at all.
			PriceMessage = null;
			if (commercialDatas == null || !commercialDatas.Any())
			{
				PriceMessage = TotalPriceUnvailableTextId;
				return;
			}
			// Prices are summed per Mlfb: the first entry of each group gets the group size. For
			// example, three entries for A and one for B give A.GetPrice(3) + B.GetPrice(1).
			var totalPriceAsDouble = commercialDatas.GroupBy(c => c.Mlfb)
				.Select(g => g.First().GetPrice(g.Count()))
				.Sum();

			var firstCommercialData = commercialDatas.First();
			// The first entry's currency is used for the whole total.
			TotalPrice = CurrencyHelper.GetDisplayedPrize(firstCommercialData.Currency, totalPriceAsDouble, false, false);

			// For example, 5 articles but 4 entries: the partial sum is still shown, with the
			// incomplete message.
			if (commercialDatas.Count() != articles.Count())
			{
				PriceMessage = IncompletePriceTextId;
			}
		}

		private void OnWarningsDoubleClicked()
		{
			// Relies on the warnings area being built last by RefreshSummaryAreas;
			// SummaryDetailAreas must not be null here.
			SelectedSummaryDetails = SummaryDetailAreas.Last();
		}

		private void PublishMigrationStatus()
		{
			_migrationWizardModel.PublishMigrationFinish(_identifiables);
		}

		public override void Refresh()
		{
			base.Refresh();

			// Publishing comes first. RefreshMigrationResults already rebuilds the summary areas
			// through the selection setter, and the call after it rebuilds them once more.
			PublishMigrationStatus();
			RefreshMigrationResults();
			RefreshSummaryAreas();
		}

		private void RefreshMigrationProperties()
		{
			if (SelectedMigrationResult == null)
			{
				return;
			}

			// Reset before the lookup so the previous candidate's price is not shown. If the user
			// is not a member, or there are no articles, no request is made and the calculating
			// message stays.
			TotalPrice = null;
			PriceMessage = CalculatingPriceTextId;


			if (IsMember)
			{
				var articles = new List<Article>();
				var solutionGraph = SelectedMigrationResult.SolutionGraph;
				if (solutionGraph != null)
				{
					articles.AddRange(solutionGraph.GetIdentifiables<Article>());
				}

				if (articles.Any())
				{
					// The captured candidate lets a late reply for an earlier selection be dropped
					// instead of overwriting the current price.
					var requestedCandidate = SelectedMigrationResult;
					_commercialService.GetCommercialDatasAsync(articles.Select(art => art.Mlfb), commercialDatas =>
					{
						if (!ReferenceEquals(requestedCandidate, _selectedMigrationResult))
						{
							return;
						}
						OnCommercialDataCallback(commercialDatas, articles);
					}, null);
				}
			}

			RaisePropertyChanged(() => IsMember);
		}

		private void RefreshMigrationResults()
		{
			// If the engine returns null candidates, the list stays empty but the previous
			// selection is kept.
			MigrationResults.Clear();
			var candidates = MigrationRuleHelper.GetMigrationCandidates(_migrationEngine);
			if (candidates == null)
			{
				return;
			}
			foreach (var candidate in candidates)
			{
				// Only candidates whose source was passed in at construction are listed.
				if (!_identifiables.Contains(candidate.Source))
				{
					continue;
				}
				MigrationResults.Add(candidate);
			}
			// FirstOrDefault is null when no candidate matches, and that also clears the summary
			// areas.
			SelectedMigrationResult = MigrationResults.FirstOrDefault();
		}

		private void RefreshSummaryAreas()
		{
			if (SelectedMigrationResult == null)
			{
				SummaryDetailAreas = null;
				SelectedSummaryDetails = null;
				return;
			}

			var candidateDevices = SelectedMigrationResult.SolutionGraph.GetIdentifiables<Device>();

			// The warnings area must stay last, because the warnings double-click command selects
			// SummaryDetailAreas.Last().
			SummaryDetailAreas = new ObservableCollection<SummaryDetailsViewModelBase>
				{
					new SummaryDeviceDetailsViewModel(_migrationWizardModel, SelectedMigrationResult.SolutionGraph, candidateDevices),
					new SummaryWarningDetailsViewModel(_migrationWizardModel, RuleConstraintViolations)
				};
			// The device details area is shown by default; setting it also announces the error and
			// warning flags.
			SelectedSummaryDetails = SummaryDetailAreas.First();
			SummaryDetailAreas.ForEach(area => area.Refresh());
		}

		private void RegistServices()
		{
			_commercialService = ServiceLocator.Current.GetInstance<ICommercialService>();
			if (_commercialService == null)
			{
				// A missing service is only logged; prices are then never requested.
				Logger.Warning(new MigrationWizardException("commercial service is not set at service locator"), this);
			}
		}
	}
}
