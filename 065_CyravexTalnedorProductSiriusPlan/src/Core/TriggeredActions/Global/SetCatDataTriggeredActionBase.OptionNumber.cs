using System;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.TriggeredActions.Global
{
	internal abstract partial class SetCatDataTriggeredActionBase
	{
		/// <summary>
		/// Writes the value into the chooser's number option of that id when the filter accepts the
		/// option, and then stores the chooser's graph path unless setGraphPathValues is false. An id
		/// that names no number option of the chooser changes nothing.
		/// </summary>
		protected void SetOptionNumberValue(ChooseMainModuleViewModel chooser,
			UserSelectionConfiguratorOptionalString graphPathValues, string optionId, double value,
			Predicate<OptionNumber> filter, bool setGraphPathValues)
		{
			var option = chooser.Model.Options.FirstOrDefault(o => o.Id == optionId) as OptionNumber;
			if (null == option || !filter(option))
			{
				return;
			}

			chooser.Model.Core.SetValue(option, value);
			if (!setGraphPathValues)
			{
				return;
			}

			graphPathValues.Value = chooser.Model.GetGraphPathValues();
		}
	}
}
