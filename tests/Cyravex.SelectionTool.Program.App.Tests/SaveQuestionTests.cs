/*
 * Drives the real application and business state machines through a Unity container built for each
 * test instance, then checks ShowLoadSaveCommand and the AppComponent's mail viewer by the dialog
 * state the application machine ends in. The constructor registers singletons for the logger,
 * solution graph, event aggregator, messenger and both state machine clients, and points the
 * static ServiceLocator at this container. Commands built with new therefore meet the same
 * instances the test resolves. Each test first sends the modules-loaded and loaded messages, in
 * that order, before selecting a module, and Dispose releases the logger and removes its folder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.MailInfo;
using Cyravex.Messaging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Program.State.App;
using Cyravex.SelectionTool.Program.State.Business;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Program.App.Tests
{
    /// <summary>
    /// The save question of a close answered with Yes: the app component shows the load/save
    /// dialog through ShowLoadSaveCommand and keeps the file open when the dialog is cancelled.
    /// File > Send mail after File > Close, which leaves the application waiting for input: the app
    /// component opens the mail viewer as a dialog over no module, as 003's ShowFeedbackCommand opens its
    /// own. Its constructor resolves the program's services, 007's waiting popup service among them (WPF),
    /// which aren't built here: the component stands as its constructor leaves it, given the application
    /// state machine it reads. The mail attaches its file by hand (saving it first asks with a dialog).
    /// </summary>
    public class SaveQuestionTests : IDisposable
    {
        /// <summary>
        /// A fresh folder under the temp path for each test instance, so logs of parallel or
        /// earlier runs never mix; the path ends with a separator when handed to the logger.
        /// </summary>
        private readonly string _logFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "/";
        private readonly UnityContainer _container = new UnityContainer();

        public SaveQuestionTests()
        {
            // Created before any Logger is resolved, because the logger is built lazily on first
            // Resolve with this folder.
            Directory.CreateDirectory(_logFolder);
            // MainAssembly is static and shared by every test in the process, so it is set only
            // when no earlier test has set it.
            if (AssemblyHelper.MainAssembly == null)
                AssemblyHelper.MainAssembly = typeof(SaveQuestionTests).Assembly;
            // InjectionConstructor chooses the Logger constructor taking three arguments: null,
            // the folder and "1".
            _container.RegisterType<ILogger, Logger>(new ContainerControlledLifetimeManager(), new InjectionConstructor(null, _logFolder, "1"));
            _container.RegisterType<ISolutionGraph, SolutionGraph>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IMessenger, MessengerService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IStateMachineClientBusiness, StateMachineClientBusiness>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IStateMachineClientApplication, StateMachineClientApplication>(new ContainerControlledLifetimeManager());
            // ServiceLocator is static, so each test instance replaces its action with one
            // returning a locator over its own container.
            var locator = new ServiceLocatorService(_container);
            ServiceLocator.SetAction(() => locator);
        }

        public void Dispose()
        {
            ((Logger)_container.Resolve<ILogger>()).Dispose();
            Directory.Delete(_logFolder, true);
        }

        [Fact]
        public void SaveAs_OpensTheLoadSaveDialog_AndACancelDuringItKeepsTheFileOpen()
        {
            var app = _container.Resolve<IStateMachineClientApplication>();
            app.Process(new ApplicationModulesLoadedTechMessage(this));
            app.Process(new ApplicationLoadedTechMessage(this));
            // Brings the application to the project view with the Configurator module, which the
            // dialog later keeps as its background.
            app.Process(new ProjectModuleSelectedTechMessage(this, "Configurator"));

            var saved = new ShowLoadSaveCommand();
            saved.Execute(ProjectActions.SaveAs);
            var dialog = (ModuleInDialogSelectedState)app.GetCurrentState();
            Assert.Equal("SolutionLoadSave", dialog.AppModule);
            Assert.Equal("Configurator", dialog.BackgroundAppModule);
            Assert.Equal(new object[] { ProjectActions.SaveAs, TargetPlattform.UserSelection }, dialog.AdditionalInformation);
            // No cancel has been published yet, so the command records none.
            Assert.False(saved.IsCancel);

            // The dialog module answers while the command waits; a later cancel is not seen.
            var messenger = _container.Resolve<IMessenger>();
            // Publishes the cancel as soon as the dialog state is entered, that is, while the
            // second Execute is still running.
            app.Subscribe<ModuleInDialogSelectedState>(state => messenger.Publish(new LoadSaveCancelledTechMessage(this)));
            var cancelled = new ShowLoadSaveCommand();
            cancelled.Execute(ProjectActions.SaveAs);
            Assert.True(cancelled.IsCancel);
            // A cancel after Execute has returned reaches neither command's result.
            messenger.Publish(new LoadSaveCancelledTechMessage(this));
            Assert.False(saved.IsCancel);
        }

        [Fact]
        public void SaveIsOffered_OnlyForASolutionWithContent()
        {
            var command = new ShowLoadSaveCommand { ProjectAction = ProjectActions.Save };
            // With an empty graph Save is refused, while an "Open" parameter is accepted on its
            // own.
            Assert.False(command.CanExecute(null));
            Assert.True(command.CanExecute("Open"));

            var graph = _container.Resolve<ISolutionGraph>();
            graph.CreateProject(graph.CreateSolution("S"), "P");
            Assert.True(command.CanExecute(null));
            Assert.True(command.CanExecute(ProjectActions.SaveAs));
            // A parameter naming no known action throws rather than returning false.
            Assert.Throws<CommandException>(() => command.CanExecute("Print"));
        }

        [Fact]
        public void SendMail_WhileTheApplicationWaitsForInput_OpensTheMailViewerOverNoModule()
        {
            var app = _container.Resolve<IStateMachineClientApplication>();
            app.Process(new ApplicationModulesLoadedTechMessage(this));
            app.Process(new ApplicationLoadedTechMessage(this));
            app.Process(new ProjectModuleSelectedTechMessage(this, "Configurator"));
            // Closing the solution moves the application to waiting for input, with no module
            // selected.
            _container.Resolve<IMessenger>().Publish(new SolutionClosedMessage(this));
            Assert.IsType<ApplicationWaitingForInputState>(app.GetCurrentState());

            // The object exists before its constructor runs, so the fields the constructor sets
            // before failing survive the swallowed TargetInvocationException.
            var component = (AppComponent)FormatterServices.GetUninitializedObject(typeof(AppComponent));
            try
            {
                typeof(AppComponent).GetConstructor(Type.EmptyTypes).Invoke(component, null);
            }
            catch (TargetInvocationException)
            {
            }
            // The private services holder is reached by reflection and given the test's
            // application state machine, the only service this call reads.
            var services = typeof(AppComponent).GetField("_services", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(component);
            services.GetType().GetProperty("StateMachineClientApplication").SetValue(services, app);

            component.OnShowSendMailViewerExecute(MailContexts.ManuallyAttachmentNeeded, true, null, new SendMailInfo("MB.PM.SendMail", AttachmentTypes.SimaticSelectionToolFile, null, null));
            var dialog = (ModuleInDialogSelectedState)app.GetCurrentState();
            Assert.Equal("SendMailViewer", dialog.AppModule);
            // Null because the waiting state has no module to show behind the dialog.
            Assert.Null(dialog.BackgroundAppModule);
        }
    }
}
