using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.TriggeredActions;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.ViewModels;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core
{
  /// <summary>
  /// Builds the option model of an AS-Interface system (master, power supply, data decoupling and the slave rows) and
  /// supplies the actions that keep its choices consistent. On its own the system is the root composition named by
  /// the host; a host with several systems (the plant configurator) adds the options to each of its units through
  /// <see cref="InitializeUnit"/> and runs <see cref="GetTriggeredActions"/> with its own actions.
  /// </summary>
  public class AsiSystemConfiguratorFactory : IUserSelectionConfiguratorFactory, IModelInitializer
  {
    #region Private Fields
    private readonly IAsiConfiguratorHost _host;
    private readonly IProductService _productService;
    #endregion Private Fields

    #region Public Constructors
    /// <summary>
    /// The triggered actions are created lazily, in the order they have to run.
    /// </summary>
    public AsiSystemConfiguratorFactory(IProductService productService, IAsiConfiguratorHost host)
    {
      _productService = productService;
      _host = host;
      TriggeredActions = GetTriggeredActions();
      // The result is not a list of articles of one device: the AsiResultCalculator builds devices and networks
      // from the model.
      ArticleActions = Enumerable.Empty<IArticleAction>();
    }
    #endregion Public Constructors

    #region Public Properties
    public IEnumerable<IArticleAction> ArticleActions { get; }

    public IEnumerable<ITriggeredAction> TriggeredActions { get; }
    #endregion Public Properties

    #region Public Methods
    /// <summary>
    /// Lists go back to the default element count, options lose their value.
    /// </summary>
    public void ClearSelection(IGraph model, UserSelectionConfiguratorBusinessObject element)
    {
      var list = element as UserSelectionConfiguratorList;
      if (list != null)
      {
        UserSelectionConfiguratorListHelper.UpdateCount(model, list, GetDefaultElementCount(), this);
        return;
      }

      var optionalString = element as UserSelectionConfiguratorOptionalString;
      if (optionalString != null)
      {
        optionalString.ClearValue();
        return;
      }

      var optionalInt = element as UserSelectionConfiguratorOptionalInt;
      if (optionalInt != null)
      {
        optionalInt.ClearValue();
      }
    }

    /// <summary>
    /// There is nothing to migrate, so an empty sequence is returned.
    /// </summary>
    public IEnumerable<KeyValuePair<string, string>> ConvertOldProjectDevice(IBusinessObject identifiable)
    {
      return Enumerable.Empty<KeyValuePair<string, string>>();
    }

    /// <summary>
    /// The slave rows and the accessory rows of a slave.
    /// </summary>
    public ListElementViewModel CreateNewListElementViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
    {
      var list = core.GetParentList(listElementModel);
      switch (list.Name)
      {
        case AsiStructureNames.Slaves:
          return new SlaveRowViewModel(core, listElementModel);

        case AsiStructureNames.SlaveAccessoryList:
          return new SlaveAccessoryRowViewModel(core, listElementModel);

        default:
          throw new AsiSystemConfiguratorException("Tried to create ViewModel for unknown list type.");
      }
    }

    /// <summary>
    /// One AS-i system as the root of the model.
    /// </summary>
    public IGraph CreateRootGraph()
    {
      IGraph model = new GraphFactory().CreateGraph();
      // Lets the triggered actions react to changes anywhere in the aggregate.
      model.RaiseAggregatesObjectChanged = true;

      var root = UserSelectionConfiguratorCompositionHelper.AddRoot(model, _host.RootName);
      InitializeUnit(model, root);

      return model;
    }

    /// <summary>
    /// Slave lists start empty; rows are added when the user chooses a slave.
    /// </summary>
    public int GetDefaultElementCount()
    {
      return 0;
    }

    /// <summary>
    /// Visibility actions run before the actions that read the visibility to offer their values.
    /// </summary>
    public IEnumerable<ITriggeredAction> GetTriggeredActions()
    {
      yield return new SetAsiMasterDeviceTypes(_host);
      yield return new SetAsiMasterMlfbs(_productService, _host);
      yield return new SetAvailablePowerSupplyTypes(_host);
      yield return new PowerSupplyVisibility(_host);
      yield return new SetPowerSupplyMlfbs(_productService, _host);
      yield return new DataDecouplingTypesVisibility(_host);
      yield return new SetAvailableAsiDataCouplingTypes(_host);
      yield return new DataCouplingMlfbsVisibility(_host);
      yield return new SetDataCouplingMlfbs(_productService, _host);
    }

    public void InitializeListElement(IGraph model, UserSelectionConfiguratorList list, UserSelectionConfiguratorListElement element)
    {
      switch (list.Name)
      {
        case AsiStructureNames.Slaves:
          UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, AsiStructureNames.SlaveCount, element, this, 1, int.MaxValue, false);
          UserSelectionConfiguratorCompositionHelper.AddOptionString(model, AsiStructureNames.SlaveMlfb, element, this, false);
          UserSelectionConfiguratorCompositionHelper.AddList(model, AsiStructureNames.SlaveAccessoryList, element, this);
          break;

        case AsiStructureNames.SlaveAccessoryList:
          UserSelectionConfiguratorCompositionHelper.AddOptionString(model, AsiStructureNames.SlaveAccessoryMlfb, element, this, false);
          break;

        default:
          throw new AsiSystemConfiguratorException("Tried to create list element for unknown list type.");
      }
    }

    /// <summary>
    /// Adds the options of one AS-i system to the given composition.
    /// </summary>
    public void InitializeUnit(IGraph model, UserSelectionConfiguratorComposition unit)
    {
      UserSelectionConfiguratorCompositionHelper.AddOptionString(model, AsiStructureNames.AsiMasterDeviceType, unit, this, false);
      UserSelectionConfiguratorCompositionHelper.AddOptionString(model, AsiStructureNames.AsiMasterMlfb, unit, this, false);
      UserSelectionConfiguratorCompositionHelper.AddOptionString(model, AsiStructureNames.AsiPowerSupplyType, unit, this, false);
      UserSelectionConfiguratorCompositionHelper.AddOptionString(model, AsiStructureNames.AsiPowerSupplyMlfb, unit, this, false);
      UserSelectionConfiguratorCompositionHelper.AddOptionString(model, AsiStructureNames.AsiDataCouplingType, unit, this, false);
      UserSelectionConfiguratorCompositionHelper.AddOptionString(model, AsiStructureNames.AsiDataDecouplingMlfb, unit, this, false);
      UserSelectionConfiguratorCompositionHelper.AddOptionString(model, AsiStructureNames.ErrorMessage, unit, this, false);
      UserSelectionConfiguratorCompositionHelper.AddList(model, AsiStructureNames.Slaves, unit, this);
    }
    #endregion Public Methods
  }
}
