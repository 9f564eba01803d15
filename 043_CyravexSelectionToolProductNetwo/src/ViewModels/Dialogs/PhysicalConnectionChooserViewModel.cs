/*
 * Runs a dialog in which the user picks a cable and the plugs at both ends of a physical
 * connection between two ports, either to build a new connection or to change an existing cable.
 * The constructor reads the mode from the first info object and passes the rest (two ports, or one
 * transmission medium) to a background task. That task builds the left port area, the right port
 * area and the cable area while a running flag keeps Cancel disabled. Change events from the areas
 * re-query the commands. Close turns the selections into a connect or reconnect command and runs
 * it, and Dispose unhooks the event wiring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.Tasks;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using System.Threading.Tasks;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Dialogs
{
  public class PhysicalConnectionChooserViewModel : DialogViewModelBase
  {
    public const string ApplikationModuleName = "PhysicalConnectionChooserDialog";
    private readonly ConnectionConfigTypes            _configurationType;
    /// <summary>
    /// Captured during construction, so the continuation in DefineManagerAreasAsync returns to the
    /// constructing thread's context. FromCurrentSynchronizationContext throws when no
    /// SynchronizationContext is current, so the object must be built on such a thread.
    /// </summary>
    private          TaskScheduler                    _currentTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
    private          CableMangerViewModel             _cableArea;
    private          ConfiguratorCore                 _configuratorCore;
    private          bool                             _defineConnectionManagerRunning;
    private          PortManagerViewModel             _leftPortArea;
    private          PortManagerViewModel             _rightPortArea;
    private          ExpertAdviceAreaViewModel        _expertAdviceArea;

    public PhysicalConnectionChooserViewModel(ConfiguratorCore configuratorCore, object[] infos)
      : base(ApplikationModuleName)
    {
      if (configuratorCore == null)
        throw new ArgumentNullException(nameof(configuratorCore));
      _configuratorCore = configuratorCore;

      // An empty infos array fails here with IndexOutOfRangeException before the type check is
      // reached.
      if (!(infos[0] is ConnectionConfigTypes))
        throw new ArgumentException("First info object is not from type ConnectionConfigTypes");
      _configurationType = (ConnectionConfigTypes) infos[0];

      // Removing the mode leaves only the area inputs, e.g. [NewConnection, portA, portB] becomes
      // [portA, portB].
      var buildInfos = infos.ToList();
      buildInfos.Remove(infos[0]);

      // This call does not wait for the task to finish, so the constructor returns while the area
      // properties may still be null.
      DefineManagerAreasAsync(buildInfos);

      // Commands are created after the build starts, which is why the setters and RefreshCommands
      // use null-conditional calls.
      RegistCommands();
    }

    public CableMangerViewModel CableArea
    {
      get { return _cableArea; }
      set
      {
        _cableArea = value;
          RaisePropertyChanged(() => CableArea);
      }
    }

    public ExpertAdviceAreaViewModel ExpertAdviceArea
    {
      get { return _expertAdviceArea; }
      set
      {
        // Unlike the other area setters, this one raises PropertyChanged only when the value
        // actually changes.
        if (Equals(_expertAdviceArea, value))
          return;

        _expertAdviceArea = value;
        RaisePropertyChanged(() => ExpertAdviceArea);
      }
    }

    public bool DefineConnectionManagerRunning
    {
      get { return _defineConnectionManagerRunning; }
      set
      {
        _defineConnectionManagerRunning = value;
          RaisePropertyChanged(() => DefineConnectionManagerRunning);
        // Cancel availability depends on this flag, so it is re-queried on every change.
        CancelCommand?.RaiseCanExecuteChanged();
      }
    }

    public PortManagerViewModel LeftPortArea
    {
      get { return _leftPortArea; }
      set
      {
        _leftPortArea = value;
          RaisePropertyChanged(() => LeftPortArea);
      }
    }

    public PortManagerViewModel RightPortArea
    {
      get { return _rightPortArea; }
      set
      {
        _rightPortArea = value;
          RaisePropertyChanged(() => RightPortArea);
      }
    }

    /// <summary>
    /// With an assembled cable, two fresh "Plug" connectors replace the user's plug choices. On
    /// each side the connector is passed only in new-plug mode, and the existing physical
    /// connection only in existing-plug mode; otherwise both are null.
    /// </summary>
    private void CreateConnection()
    {
      IConnector rightPlug;
      IConnector leftPlug;

      if (CableArea.UseAssembleCable)
      {
        leftPlug = SolutionFactory.CreateConnector("Plug");
        rightPlug = SolutionFactory.CreateConnector("Plug");
      }
      else
      {
        leftPlug = LeftPortArea.SelectedPlug;
        rightPlug = RightPortArea.SelectedPlug;
      }

      var command = new ConnectWithCableCommand();
      command.LeftConnection = new ConnectWithCableCommand.PhysicalConnectionMetaInfo
      {
        Port = LeftPortArea.CurrentPort,
        Connector = LeftPortArea.UseNewPlug ? leftPlug : null,
        PhysicalConnection = LeftPortArea.UseExistingPlug ? LeftPortArea.CurrentPhysicalConnection : null
      };
      command.RightConnection = new ConnectWithCableCommand.PhysicalConnectionMetaInfo
      {
        Port = RightPortArea.CurrentPort,
        Connector = RightPortArea.UseNewPlug ? rightPlug : null,
        PhysicalConnection = RightPortArea.UseExistingPlug ? RightPortArea.CurrentPhysicalConnection : null
      };

      var ports = new List<Port>
      {
        LeftPortArea.CurrentPort,
        RightPortArea.CurrentPort
      };
      // The vertical position for the cable is computed in the solution graph from both end ports.
      command.Cable = new ConnectWithCableCommand.PhysicalConnectionMetaInfo
      {
        TransmissionMedium = CableArea.GetFinalSelectedCable(),
        YPosition          = ConfiguratorLayoutHelper.FindTransmissionMediumYPosition(_configuratorCore.SolutionGraph, ports)
      };

      command.Execute();
    }

    /// <summary>
    /// Both null and empty input throw here. Only NullReferenceException is caught and logged; any
    /// other exception leaves the method. A mode other than the two handled ones builds nothing.
    /// </summary>
    private void DefineManagerAreas(IList<object> informations)
    {
      if (informations == null || !informations.Any())
        throw new ArgumentNullException(nameof(informations));

      try
      {
        switch (_configurationType)
        {
          case ConnectionConfigTypes.NewConnection:
            // The new-connection builder reads ports[0] and ports[1], so at least two ports are
            // needed here.
            if (!informations.All(info => info is Port))
              throw new NetworkConfiguratorException("Not all parameters are type of Port.");

            var ports = new List<Port>();
            informations.ForEach(info => ports.Add(info as Port));
            DefineManagerAreasForNewConnection(ports.ToArray());
            break;
          case ConnectionConfigTypes.EditConnection:
            // Edit mode needs exactly one item, which must be a Cable.
            if (informations.Count() != 1)
              throw new NetworkConfiguratorException("Too much or too less informations");
            DefineManagerAreasForExistingConnection(informations.FirstOrDefault() as ITransmissionMedium);
            break;
        }
      }
      catch (NullReferenceException ex)
      {
        ServiceLocator.Current.GetInstance<ILogger>().Error(ex, this);
      }
    }

    /// <summary>
    /// DefineManagerAreas runs on the thread pool. The continuation has no continuation options, so
    /// it clears the flag and re-queries the commands whether the build succeeded or faulted.
    /// </summary>
    private void DefineManagerAreasAsync(List<object> informations)
    {
      DefineConnectionManagerRunning = true;
      Task.Factory.StartNew(() => { DefineManagerAreas(informations); })
           .ContinueWith(taskResult =>
           {
             DefineConnectionManagerRunning = false;
             RefreshCommands();
           }, _currentTaskScheduler)
           .ExceptionHandler(_configuratorCore.Logger, this);
    }

    /// <summary>
    /// Each connector entry supplies its Item1 and its port-area setup. Entry 0 becomes the left
    /// side and entry 1 the right, so fewer than two entries fail on the index.
    /// </summary>
    private void DefineManagerAreasForExistingConnection(ITransmissionMedium transmissionMedium)
    {
      if (transmissionMedium == null)
        throw new ArgumentNullException(nameof(transmissionMedium));
      if (!(transmissionMedium is Cable))
        throw new ArgumentException("transmission medium is not a cable");

      var medium = transmissionMedium as Cable;

      var connectors = _configuratorCore.SolutionGraph.GetConnectors(transmissionMedium).ToList();
      if (connectors == null || !connectors.Any())
        throw new NetworkConfiguratorException("no connectors found");

      LeftPortArea = new PortManagerViewModel(_configuratorCore, connectors[0], "LeftPlugConnectionSide");
      RightPortArea = new PortManagerViewModel(_configuratorCore, connectors[1], "RightPlugConnectionSide");
      // The cable area needs each side's blocked-connector state, so both port areas must be built
      // first.
      CableArea = new CableMangerViewModel(_configuratorCore, medium, connectors[0].Item1, LeftPortArea.IsBlockedConnector,
                                           connectors[1].Item1, RightPortArea.IsBlockedConnector);
      CableArea.InitCableManger();

      // These handlers are attached after InitCableManger, so cable changes during initialization
      // do not reach the port areas in this path.
      CableArea.CableChanged += LeftPortArea.SetPredefinedPlug;
      CableArea.CableChanged += RightPortArea.SetPredefinedPlug;
      LeftPortArea.PlugChanged  += OnPlugChanged;
      RightPortArea.PlugChanged += OnPlugChanged;
      CableArea.CableChanged += OnCableChanged;
    }

    /// <summary>
    /// The areas are built in locals and published only at the end, so nothing appears if no cable
    /// fits. In this path, SetPredefinedPlug is attached before InitCableManger, so any
    /// CableChanged raised during initialization does reach the port areas.
    /// </summary>
    private void DefineManagerAreasForNewConnection(Port[] ports)
    {
      var leftPortArea = new PortManagerViewModel(_configuratorCore, ports[0], "LeftPlugConnectionSide");
      var rightPortArea = new PortManagerViewModel(_configuratorCore, ports[1], "RightPlugConnectionSide");
      var cableMangerViewModel = new CableMangerViewModel(_configuratorCore, ports[0], ports[1]);

      cableMangerViewModel.CableChanged += leftPortArea.SetPredefinedPlug;
      cableMangerViewModel.CableChanged += rightPortArea.SetPredefinedPlug;
      cableMangerViewModel.InitCableManger();
      // When no cable fits, the assembled-cable mode is flipped and the search is repeated. If the
      // second search also finds nothing, only the expert advice area is shown and CableArea stays
      // null, which keeps Close disabled.
      if (!cableMangerViewModel.AreAnyPossibleCables)
      {
        cableMangerViewModel.UseAssembleCable = !cableMangerViewModel.UseAssembleCable;

        cableMangerViewModel.InitCableManger();
        if (!cableMangerViewModel.AreAnyPossibleCables)
        {
          ExpertAdviceArea = new ExpertAdviceAreaViewModel(_configuratorCore);
          OnlyAdviceArea = true;
            // OnlyAdviceArea is a plain auto-property that raises no notification of its own, so
            // the change is raised here.
            RaisePropertyChanged(() => OnlyAdviceArea);
          return;
        }
      }

      // The dialog-level handlers are attached only when the areas are actually published.
      leftPortArea.PlugChanged          += OnPlugChanged;
      rightPortArea.PlugChanged         += OnPlugChanged;
      cableMangerViewModel.CableChanged += OnCableChanged;

      CableArea = cableMangerViewModel;
      LeftPortArea = leftPortArea;
      RightPortArea = rightPortArea;
    }

    public bool OnlyAdviceArea { get; set; }

    /// <summary>
    /// The arguments are ignored; a cable change only re-queries command availability.
    /// </summary>
    private void OnCableChanged(bool useAssembleCable, Cable cable)
    {
      RefreshCommands();
    }

    /// <summary>
    /// Like OnCableChanged, this handler only re-queries command availability.
    /// </summary>
    private void OnPlugChanged(Plug plug)
    {
      RefreshCommands();
    }

    public override void Dispose()
    {
      base.Dispose();

      if (LeftPortArea != null)
      {
        LeftPortArea.PlugChanged -= OnPlugChanged;
        // Both builders set CableArea whenever they set the port areas, so CableArea is used here
        // without a check of its own.
        CableArea.CableChanged   -= LeftPortArea.SetPredefinedPlug;
        LeftPortArea.Dispose();
      }
      LeftPortArea = null;

      if (RightPortArea != null)
      {
        RightPortArea.PlugChanged -= OnPlugChanged;
        CableArea.CableChanged    -= RightPortArea.SetPredefinedPlug;
        RightPortArea.Dispose();
      }
      RightPortArea = null;
      if (CableArea != null)
      {
        CableArea.CableChanged -= OnCableChanged;
        CableArea.Dispose();
      }
      CableArea = null;

      // Clearing the commands makes later RefreshCommands calls do nothing through the
      // null-conditional calls.
      _currentTaskScheduler = null;

      CloseCommand = null;
      CancelCommand = null;

      _configuratorCore = null;
    }

    private void EditConnection()
    {
      // get new Connector
      var leftPlug = LeftPortArea.GetFinalSelectedConnector();
      // A side or the cable is added to the command only when a new choice was made for it; the
      // old cable is sent along so it can be replaced.
      var editConnectionCommand = new ReconnectWithCableCommand();
      if (leftPlug != null)
        editConnectionCommand.LeftConnection =
          new ConnectWithCableCommand.PhysicalConnectionMetaInfo
          {
            Port      = LeftPortArea.CurrentPort,
            Connector = leftPlug
          };

      // get new connector
      var rightPlug = RightPortArea.GetFinalSelectedConnector();
      if (rightPlug != null)
        editConnectionCommand.RightConnection =
          new ConnectWithCableCommand.PhysicalConnectionMetaInfo
          {
            Port      = RightPortArea.CurrentPort,
            Connector = rightPlug
          };

      //find new cable and old cable
      var cable = CableArea.GetFinalSelectedCable();
      if (null != cable)
        editConnectionCommand.Cable = new ConnectWithCableCommand.PhysicalConnectionMetaInfo
        {
          TransmissionMedium    = cable,
          OldTransmissionMedium = CableArea.ExistingCable
        };

      // If neither plug nor the cable changed, no command is run.
      if (null == cable && leftPlug == null && rightPlug == null)
        return;
      editConnectionCommand.Execute();
    }

    /// <summary>
    /// A side counts as complete when any one of the three selections is set; it is incomplete only
    /// when all three are null or the area is missing.
    /// </summary>
    private static bool IsPortAreaIncomplete(PortManagerViewModel portArea)
    {
      if (portArea == null)
        return true; // nothing selected

      return portArea.SelectedPlug == null &&
             portArea.CurrentPhysicalConnection == null &&
             portArea.ExistingConnector == null;
    }

    private bool OnCancelCommandCanExecute()
    {
      return !DefineConnectionManagerRunning;
    }

    private void OnCancelCommandExecute()
    {
      ToBeClosed = true;
    }

    /// <summary>
    /// A cable must be selected and have a positive length; for example, a selected cable with
    /// length 0 keeps Close disabled. An assembled cable skips the plug checks because
    /// CreateConnection creates its plugs itself.
    /// </summary>
    private bool OnCloseCommandCanExecute()
    {
      if (_cableArea == null ||
          _cableArea.SelectedCable == null ||
          _cableArea.CableLength <= 0)
        return false;

      if (_cableArea.UseAssembleCable)
        return true;

      if (IsPortAreaIncomplete(_leftPortArea))
        return false;

      if (IsPortAreaIncomplete(_rightPortArea))
        return false;

      return true;
    }

    private void OnCloseCommandExecute()
    {
      switch (_configurationType)
      {
        case ConnectionConfigTypes.NewConnection:
          CreateConnection();
          break;
        case ConnectionConfigTypes.EditConnection:
          EditConnection();
          break;
      }
      // The dialog closes even for an unhandled mode, in which case nothing is executed.
      ToBeClosed = true;
    }

    public override void RefreshCommands()
    {
      CloseCommand?.RaiseCanExecuteChanged();
      CancelCommand?.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Sealing stops subclasses from overriding this method, which the constructor calls.
    /// </summary>
    public override sealed void RegistCommands()
    {
      base.RegistCommands();

      // These commands are created after the background build has started; its continuation calls
      // RefreshCommands so their availability is evaluated again.
      CloseCommand  = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnCloseCommandExecute, OnCloseCommandCanExecute);
      CancelCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnCancelCommandExecute, OnCancelCommandCanExecute);
    }
  }
}
