/*
 * Lets the user enter either an article count or a connection point count for the selected
 * articles, then closes the popup with a multiplier for each article. Selection changes arrive
 * through the SelectedCatalogItemsChanged handler and Refresh, which keeps only article items.
 * Setting either count to a positive value clears the other through SwitchMultiplierValues.
 * StartMultiplierCommand maps each kept item to its count and passes the map to ClosePopupCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.Units;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups
{
	public class ArticleMultiplierViewModel : BasePopupViewModel
	{
		#region fields

		private int _articleCount;
		private int _connectionPointCount;

		/// <summary>
		/// Article items from the last list given to Refresh; it is null before that and again
		/// after Dispose.
		/// </summary>
		private IList<CatalogItem> _currentCatalogItems;

		#endregion

		#region constructors and destructors

		public ArticleMultiplierViewModel(ConfiguratorCore core)
			: base(core, PopupTypes.ArticleMultiplier)
		{
		}

		#endregion

		#region properties

		public int ArticleCount
		{
			get
			{
				return _articleCount;
			}

			set
			{
				_articleCount = value;
				RaisePropertyChanged(() => ArticleCount);
				// For a positive value this clears ConnectionPointCount, whose setter calls back
				// with (0, 0); that call only refreshes the command, so the mutual reset stops
				// there.
				SwitchMultiplierValues(_articleCount, 0);
			}
		}

		public bool CanUseConnectionPointCounter
		{
			get
			{
				if (_currentCatalogItems == null) return false;
				var currentGroupNames = _currentCatalogItems.Select(item => item.Mlfb).ToArray();
				var intersectedGroupNames = ServiceHelper.GroupService.GetIntersectGroupNames(currentGroupNames);
				// False until Refresh has set items; otherwise true when any group name returned
				// for their Mlfb values is a signal module group.
				return intersectedGroupNames.Any(articleGroup => ArticleGroup.SignalModules.Contains(articleGroup));
			}
		}

		public int ConnectionPointCount
		{
			get
			{
				return _connectionPointCount;
			}

			set
			{
				_connectionPointCount = value;
				RaisePropertyChanged(() => ConnectionPointCount);
				SwitchMultiplierValues(0, _connectionPointCount);
			}
		}

		#endregion

		#region DelegateCommand

		public DelegateCommand StartMultiplierCommand { get; set; }

		#endregion

		#region public methods

		public override void Dispose()
		{
			base.Dispose();
			// The base Dispose has already set StartMultiplierCommand to null, so these resets
			// only raise notifications and have no command to refresh.
			ConnectionPointCount = 0;
			ArticleCount = 0;
			_currentCatalogItems = null;
		}

		#endregion

		#region private methods

		private int GetArticleConnectionPointsCount(string mlfb)
		{
			// Adds up the four channel counts, so 8 digital inputs and 8 digital outputs give 16;
			// an empty Mlfb gives 0.
			var result = ValueWithUnit.Create("0", Unit.Number);
			
			if(string.IsNullOrEmpty(mlfb))
				return result.AsInt();
			
			var digitalInputs = ServiceHelper.ProductService.GetArticlePropertyValue(mlfb, "DigitalInputCount");
			result += digitalInputs;

			var digitalOutputs = ServiceHelper.ProductService.GetArticlePropertyValue(mlfb, "DigitalOutputCount");
			result += digitalOutputs;
			
			var analogInputs = ServiceHelper.ProductService.GetArticlePropertyValue(mlfb, "AnalogInputCount");
			result += analogInputs;

			var analogOutputs = ServiceHelper.ProductService.GetArticlePropertyValue(mlfb, "AnalogOutputCount");
			result += analogOutputs;

			return result.AsInt();
		}

		private int GetMultiplierCount(string mlfb)
		{
			if (string.IsNullOrEmpty(mlfb)) return 0;
			// An article count applies to every item as it is; a point count becomes a number of
			// articles rounded up, so 20 points at 16 per article gives 2.
			if (ArticleCount > 0) return ArticleCount;
			if (ConnectionPointCount > 0)
			{
				var articleConnectionPointsCount = GetArticleConnectionPointsCount(mlfb);
				return (int)Math.Ceiling(Convert.ToDouble(ConnectionPointCount) / Convert.ToDouble(articleConnectionPointsCount));
			}

			return 0;
		}

		private void OnClatalogItemChanged(IEnumerable<CatalogItem> catalogItems)
		{
			Refresh(catalogItems);
		}

		#endregion

		#region DelegateCommand

		private bool OnStartMultiplierCommandCanExecute()
		{
			// Needs at least one selected article and one nonzero count.
			if (_currentCatalogItems == null || !_currentCatalogItems.Any()) return false;
			if (ArticleCount == 0 && ConnectionPointCount == 0) return false;
			return true;
		}

		private async void OnStartMultiplierCommandExecute()
		{
			if (_currentCatalogItems == null) return;
			// ToDictionary throws if the list holds the same item twice; the base close handler
			// passes the map on through PopupClosed.
			var dict = _currentCatalogItems.ToDictionary(catalogItem => catalogItem, catalogItem => GetMultiplierCount(catalogItem.Mlfb));
			var closeTask = ClosePopupCommand?.Execute(dict);
			if (closeTask != null)
				await closeTask;
		}

		#endregion

		#region override methods
		public override void Refresh(object additionalInfos)
		{
			base.Refresh(additionalInfos);
			
			// Anything other than an IList<CatalogItem>, including a non-list sequence from the
			// core event, leaves the current items unchanged.
			var catalogItems = additionalInfos as IList<CatalogItem>;
			if (catalogItems == null) return;

			_currentCatalogItems = catalogItems.Where(item => item.IsArticle).ToList();
			RaisePropertyChanged(() => CanUseConnectionPointCounter);
			RefreshCommand();
		}

		internal override void RefreshCommand()
		{
			base.RefreshCommand();
			StartMultiplierCommand?.RaiseCanExecuteChanged();
		}

		internal override void RegistCommands()
		{
			base.RegistCommands();
			StartMultiplierCommand = new DelegateCommand(OnStartMultiplierCommandExecute, OnStartMultiplierCommandCanExecute);
		}

		internal override void RegistEvents()
		{
			base.RegistEvents();
			Core.SelectedCatalogItemsChanged += OnClatalogItemChanged;
		}

		private void SwitchMultiplierValues(int articleCount, int connectionPointCount)
		{
			if(articleCount > 0 && connectionPointCount > 0)
				throw new ModularDeviceConfiguratorException($"The value of 'articleCount' ({articleCount}) and 'connectionPointCount' ({connectionPointCount}) can not be simultaneously equal to 0.");

			if (articleCount > 0)
				ConnectionPointCount = 0;
			else
			if (connectionPointCount > 0)
				ArticleCount = 0;

			RefreshCommand();
		}

		internal override void UnregistCommands()
		{
			base.UnregistCommands();
			StartMultiplierCommand = null;
		}

		internal override void UnregistEvents()
		{
			base.UnregistEvents();
			Core.SelectedCatalogItemsChanged -= OnClatalogItemChanged;
		}

		#endregion

	    
	}
}
