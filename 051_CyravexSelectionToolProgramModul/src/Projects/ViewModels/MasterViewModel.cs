/*
 * Drives the Projects module view. On each Refresh it makes sure a project is selected, falling
 * back to the solution, and puts a freshly loaded SelectedProjectViewModel into ContentPresenter.
 * It observes the change-tracking manager and reloads the same way on every reported change, but
 * only while IsActive is set. Refresh sets that flag and Reset clears it, so changes are ignored
 * from a Reset until the next Refresh.
 */
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.SelectionTool.Program.Modules.Projects.Helper;
using Cyravex.SelectionTool.Program.Modules.Projects.ViewModels.Details;
using Cyravex.ServiceLocation;
using Cyravex.Transaction;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.Modules.Projects.ViewModels
{
	/// <summary>
	/// View Model, welche das Module "Projects" repräsentiert.
	/// </summary>
	internal class MasterViewModel : ModuleViewModelBase, IObserver
	{
		#region Literals

		public const string ApplikationModuleName = "Projects";

		#endregion Literals

		#region Fields

		private IChangeTrackingService _changeTracking;

		private ViewModelBase _contentPresenter;

		private ISolutionGraph _solutionGraph;

		private IStateMachineClientBusiness _stateMachineClientBusiness;

		internal bool IsActive;

		#endregion Fields

		#region Constructors

		public MasterViewModel() : base(ApplikationModuleName)
		{
			DefineServices();
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// Stellt die Art der Inhalts-Darstellung bereit.
		/// </summary>
		public ViewModelBase ContentPresenter
		{
			get { return _contentPresenter; }
			set
			{
				_contentPresenter = value;
				RaisePropertyChanged(() => ContentPresenter);
			}
		}

		#endregion Public Properties

		#region Methods

		private void DefineServices()
		{
			var locator = ServiceLocator.Current;

			if (null == locator)
			{
				return;
			}

			_stateMachineClientBusiness = locator.GetInstance<IStateMachineClientBusiness>();
			_solutionGraph = locator.GetInstance<ISolutionGraph>();
			_changeTracking = locator.GetInstance<IChangeTrackingService>();
			// Attaching here means change notifications arrive from construction on.
			// ObserverSubjectUpdated drops them until the first Refresh sets IsActive.
			_changeTracking.Manager.Attach(this);
		}

		/// <summary>
		/// Initialisiert die Ansicht.
		/// </summary>
		private void Init()
		{
			var selectedProject = ProjectsHelper.GetSelectedProject(_stateMachineClientBusiness);
			if (null == selectedProject)
			{
				// Ist kein Project ausgewählt, dann wird die Solution ausgewählt.
				ProjectsHelper.TrySelectSolution(this, _stateMachineClientBusiness, _solutionGraph);
			}

			// Daten laden
			var model = new SelectedProjectViewModel();
			// The model is loaded before it is assigned, so the view is handed an already loaded
			// model.
			model.Refresh();
			ContentPresenter = model;
		}

		/// <seealso cref="IObserver.ObserverSubjectUpdated" />
		public void ObserverSubjectUpdated(object sender, object arg)
		{
			//Liste bei Change updaten
			if (!IsActive)
			{
				return;
			}

			Refresh();
		}


		public override void Refresh()
		{
			base.Refresh();
			IsActive = true;
			Init();
		}


		/// <summary>
		/// Setzt die View Model auf den Anfangszustand zurück.
		/// </summary>
		public override void Reset()
		{
			// Detaching for the duration of the reset keeps changes that happen while the content
			// is torn down away from ObserverSubjectUpdated. The view model is attached again at
			// the end.
			_changeTracking.Manager.Detach(this);

			if (null != ContentPresenter)
			{
				ContentPresenter.Reset();
			}

			ContentPresenter = null;
			IsActive = false;

			base.Reset();

			_changeTracking.Manager.Attach(this);
		}

		#endregion Methods
	}
}
