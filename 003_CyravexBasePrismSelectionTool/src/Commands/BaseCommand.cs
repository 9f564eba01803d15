/*
 * Provides a base for selection-tool commands on top of Prism's CompositeCommand. Each service a
 * subclass needs is resolved from the current service locator on first access and then cached in
 * its field. Subclasses override CanExecute(object) and Execute(object), and the parameterless
 * overloads forward null to them.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Units;
using Cyravex.Windows;
using Microsoft.Practices.Prism.Commands;
using ILogger = Cyravex.Logging.ILogger;
using IStateMachineClientApplication = Cyravex.Base.SelectionTool.Services.IStateMachineClientApplication;

namespace Cyravex.Base.Prism.SelectionTool.Commands
{
	public class BaseCommand : CompositeCommand, IBaseCommand
	{
		private ILocaleAppComponent _localeAppComponent;
		private ILogger _logger;
		private IMessenger _messenger;
		private ISolutionGraph _solutionGraph;
		private IStateMachineClientApplication _stateMachineClientApplication;
		private IStateMachineClientBusiness _stateMachineClientBusiness;
		private IStatisticsService _statisticsService;
		private ITextProvider<string> _textProvider;

		/// <summary>
		/// Once resolved, the instance is kept for the command's lifetime, even if the current
		/// locator is replaced later.
		/// </summary>
		protected ILocaleAppComponent LocaleAppComponent => _localeAppComponent ?? (_localeAppComponent = ServiceLocator.GetInstance<ILocaleAppComponent>());
		protected ILogger Logger => _logger ?? (_logger = ServiceLocator.GetInstance<ILogger>());
		protected IMessenger Messenger => _messenger ?? (_messenger = ServiceLocator.GetInstance<IMessenger>());
		/// <summary>
		/// This property is not cached: it reads ServiceLocator.Current on every access, so only
		/// services not yet resolved pick up a new locator.
		/// </summary>
		protected IServiceLocator ServiceLocator => Cyravex.ServiceLocation.ServiceLocator.Current;
		protected ISolutionGraph SolutionGraph => _solutionGraph ?? (_solutionGraph = ServiceLocator.GetInstance<ISolutionGraph>());
		protected IStateMachineClientApplication StateMachineClientApplication => _stateMachineClientApplication ?? (_stateMachineClientApplication = ServiceLocator.GetInstance<IStateMachineClientApplication>());
		protected IStateMachineClientBusiness StateMachineClientBusiness => _stateMachineClientBusiness ?? (_stateMachineClientBusiness = ServiceLocator.GetInstance<IStateMachineClientBusiness>());
		protected IStatisticsService StatisticsService => _statisticsService ?? (_statisticsService = ServiceLocator.GetInstance<IStatisticsService>());
		protected ITextProvider<string> TextProvider => _textProvider ?? (_textProvider = ServiceLocator.GetInstance<ITextProvider<string>>());

		/// <summary>
		/// Empty virtual hook that subclasses override to release what they hold.
		/// </summary>
		public virtual void Dispose()
		{
		}

		/// <summary>
		/// Runs the command without a parameter; the command takes its data from its properties.
		/// </summary>
		public void Execute()
		{
			Execute(null);
		}

		/// <summary>
		/// Asks the command without a parameter; the command takes its data from its properties.
		/// </summary>
		public bool CanExecute()
		{
			return CanExecute(null);
		}

		/// <summary>
		/// Exposes the protected OnCanExecuteChanged so code outside the command can make bound
		/// controls query CanExecute again.
		/// </summary>
		public void RaiseCanExecuteChanged()
		{
			OnCanExecuteChanged();
		}
	}
}
