/*
 * Sets up the WPF application: it shows an edition-aware splash screen, hooks assembly resolution
 * and the global exception handlers, then runs the Prism bootstrapper, which reports start steps
 * to the splash screen and closes it once the shell is created. Exceptions from the GUI thread,
 * the AppDomain and unobserved tasks all funnel into StartErrorDialog. The exceptions are a
 * network-drive start, which shuts down, and a clipboard COM error, which only shows a warning.
 * StartErrorDialog logs the exception and shows an error window that can open a prefilled feedback
 * mail, then kills the process. The assembly resolver loads a few named native-bound libraries
 * from a 32- or 64-bit subfolder next to the entry assembly.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Logging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.MainUIModule.ViewModel;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Program.Modules.Feedback.ViewModel;
using Cyravex.Text;
using Cyravex.Windows.Controls.Windows;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism;
using Cyravex.ServiceLocation;
using System.Windows.Threading;

namespace Cyravex.SelectionTool.MainUIModule
{
  /// <summary>
  /// Interaction logic for App.xaml
  /// </summary>
  public partial class App
  {
    /// <summary>
    /// Computed once at type initialisation; both bitness folders below are built from it, so
    /// resolver paths follow the entry assembly's location.
    /// </summary>
    public static readonly string EntryAssemblyPath = System.IO.Path.GetDirectoryName(AssemblyHelper.GetEntryAssembly().Location);

    public static readonly string FolderNameX64 = EntryAssemblyPath + "/Data/bin64";

    public static readonly string FolderNameX86 = EntryAssemblyPath + "/Data/bin32";

    /// <summary>
    /// These four constants are text keys handed to ShowLocalizedMessageBox, not display text.
    /// </summary>
    private const string ClipboradExceptionText = "Clipboard.Exception.CantOpen.Text";

    private const string ClipboradExceptionTitle = "Clipboard.Exception.CantOpen.Title";

    private const string NotSupportedWindowsVersionText = "WindowsVersion.NotSupported.Text";

    private const string NotSupportedWindowsVersionTitle = "WindowsVersion.NotSupported.Title";

    private void AttachLastStackTrace(StringBuilder stringBuilder, string logfilePath)
    {
      // "%0A" is a URL-encoded line feed, because the builder ends up as the body of a mailto URI.
      stringBuilder.Append("%0A");

      var logFileLines = File.ReadAllLines(logfilePath);
      var index = 0;
      // The counter is captured by the lambda, so lines are numbered 0, 1, 2... in file order;
      // ToList forces the numbering to happen exactly once.
      var logLinesWithNumber = logFileLines.Select(line => new
                                                           {
                                                             LineNr = index++,
                                                             Text = line
                                                           }).ToList();

      // Enumerable.Last with a predicate throws InvalidOperationException if no line contains
      // "StackTrace". File.ReadAllLines throws if the log file is missing.
      var lastErrorLine = logLinesWithNumber.Last(numberLine => numberLine.Text.Contains("StackTrace"));
      var lastLogLines = logLinesWithNumber.Where(numberLine => numberLine.LineNr > lastErrorLine.LineNr - 5).ToList();

      lastLogLines.ForEach(nl => stringBuilder.Append(nl.Text + "%0A"));
    }

    private string CheckStartupArgsForEdition(StartupEventArgs startArgs)
    {
      // Only the first argument with the prefix counts; "-Edition:Pro" yields "Pro", and without
      // the argument the helper's current edition name is used.
      var editionArgument = startArgs.Args.FirstOrDefault(param => param.StartsWith("-Edition:"));
      if (editionArgument != null)
      {
        return editionArgument.Replace("-Edition:", string.Empty);
      }

      return EditionHelper.GetCurrentEditionName(null);
    }

    /// <summary>
    /// Walks the InnerException chain until it finds a COMException; that first one alone decides,
    /// so deeper COM errors are not inspected.
    /// </summary>
    private bool IsComException(Exception exception, int errorCode)
    {
      if (exception == null)
      {
        return false;
      }

      var comException = exception as COMException;
      if (comException != null)
      {
        return comException.ErrorCode == errorCode;
      }

      return IsComException(exception.InnerException, errorCode);
    }
        
    /// <summary>
    /// catches an unhandled exception from the <see cref="AppDomain" />.
    /// </summary>
    private void OnCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      StartErrorDialog((Exception)e.ExceptionObject);
    }

    private void OnCurrentStartStepChanged(CustomSplashScreen splashScreen, string step)
    {
      // Guard for a null splash screen; the handler stays attached to the bootstrapper after the
      // splash is closed.
      if (splashScreen == null)
      {
        return;
      }

      splashScreen.StartStepText = step;
    }

    protected override void OnStartup(StartupEventArgs e)
    {
      try
      {
        // The splash screen is shown before anything else so it is visible during the whole
        // bootstrap.
        var splashScreen = this.StartSplashScreen(e);
        #region Hook on AppDomian
        // Must run before the bootstrapper loads modules, or resolution of the redirected
        // libraries would fail.
        HookOnCurrentAppDomain();
        #endregion

        // catch Exceptions which occur within the GUI Thread
        Current.DispatcherUnhandledException += OnUnhandledGuiException;

        // catch Exceptions which occur outside of the GUI Thread e.g. background thread
        AppDomain.CurrentDomain.UnhandledException += OnCurrentDomainUnhandledException;

        // catch Exceptions which occur within any Task
        TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;

        // Handlers are attached before base startup and the bootstrapper so that failures there
        // already reach StartErrorDialog.
        base.OnStartup(e);

        // create the "BootStrapper"
        var bootstrapper = new Bootstrapper(e);
        bootstrapper.CurrentStartStepChanged += step => this.OnCurrentStartStepChanged(splashScreen, step);
        // Closing is tied to shell creation, so the splash stays visible while the bootstrapper is
        // still running.
        bootstrapper.CreateShellFinshed += splashScreen.Close;        
        bootstrapper.Run(true);

        /*BusinessLogic and Modules are now loaded and one should be able to Switch/Change UICultureInfo*/
        var osInfo = Environment.OSVersion;
        // Checked only after bootstrapping because the localized message box needs the services
        // the bootstrapper registers; Win9x platforms and NT versions below 6 get the warning, but
        // startup continues.
        if (osInfo.Platform == PlatformID.Win32Windows || (osInfo.Platform == PlatformID.Win32NT && osInfo.Version.Major < 6))
        {
          ServiceHelper.DialogService.ShowLocalizedMessageBox(ServiceHelper.LocaleText, NotSupportedWindowsVersionText, NotSupportedWindowsVersionTitle, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
      }
      catch (Exception ex)
      {
        // Startup failures bypass the error dialog and are appended to a text file in the user's
        // documents folder, since services may not exist yet.
        var targetFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "TiaSelectionTool_StartupException.TXT");
        File.AppendAllText(targetFolderPath, string.Format("Startup Exception:  {0}{1}{2}{3}", ex.Message, Environment.NewLine, ex.StackTrace, Environment.NewLine));
      }
    }

    private void OnUnhandledGuiException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
      // A network-drive conflict is marked handled and reported with a plain MessageBox, then the
      // application shuts down instead of showing the fatal dialog.
      if (ExceptionHelper.ContainsExceptionOfType<StartFromNetworkDriveException>(e.Exception))
      {
        e.Handled = true;
        ShowStartFromNetworkError();
        this.Shutdown();
        return;
      }

      // This clipboard COM error is treated as recoverable: it is handled, logged as a warning and
      // shown to the user, and the application keeps running.
      if (IsComException(e.Exception, -2147221040)) // CLIPBRD_E_CANT_OPEN
      {
        e.Handled = true;

        var logger = ServiceLocator.Current.GetInstance<ILogger>();
        if (logger != null)
        {
          logger.Warning(new Exception("Clipboard is locked by another application.", e.Exception), this);
        }

        var localeText = ServiceLocator.Current.GetInstance<ITextProvider<string>>();
        // Missing services end the handler silently; the exception is already marked handled, so
        // nothing else reports it.
        if (localeText == null)
        {
          return;
        }

        var dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
        if (dialogService == null)
        {
          return;
        }

        dialogService.ShowLocalizedMessageBox(localeText, ClipboradExceptionText, ClipboradExceptionTitle, null, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        return;
      }

      // Any other GUI exception is left unhandled here and goes to the fatal path, which ends the
      // process.
      StartErrorDialog(e.Exception);
    }

    private void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
    {
      StartErrorDialog(e.Exception);
    }

    private static void ShowStartFromNetworkError()
    {
      MessageBox.Show("The TIA Selection Tool has been started from a network drive. There can only be one instance " +
                      "of the TIA Selection Tool running from the same location on a network drive. Another instance is already " +
                      "running; your current instance will be closed. We recommend that you install the TIA Selection Tool on a local drive.",
                      "Error",
                      MessageBoxButton.OK,
                      MessageBoxImage.Hand);
    }

    private void StartErrorDialog(Exception exception)
    {
      // Handlers from background threads and tasks arrive off the UI thread; the window and
      // Dispatcher-owned objects require re-entering on it synchronously.
      if (!Dispatcher.CheckAccess())
      {
        Dispatcher.Invoke(new Action(() => StartErrorDialog(exception)));
        return;
      }

      // Get components:
      var logger = ServiceLocator.Current.TryGetInstance<ILogger>();
      if (logger != null)
      {
        logger.Fatal(exception, this);
      }
      // Unlike the logger, the text provider is fetched with GetInstance, so the dialog depends on
      // it being registered.
      var textProvider = ServiceLocator.Current.GetInstance<ITextAppComponent>();

      // Set tile and path:
      var entryAssembly = AssemblyHelper.GetEntryAssembly();
      var title = entryAssembly.GetAssemblyTitle();
      var caption = string.Format("{0} - {1}", title, textProvider.GetText("Application.FatalError.Title"));
      // This log path must match the file AttachLastStackTrace reads when the user chooses to send
      // mail.
      var logFilePath = Path.GetDirectoryName(entryAssembly.Location) + @"\Logging\LogFile.log";

      // Create view:
      ViewModelBase viewModelBase = !ServiceLocator.Current.GetInstance<IEditionsService>().IsEghEdition ?
        (ViewModelBase)
          new ErrorViewModel() :
        new EghFeedbackViewModel();

      var errorWindow = new View.ErrorWindow
        {
          DataContext = viewModelBase,
          Title = caption,
          WindowStartupLocation = WindowStartupLocation.CenterScreen
        };

      // Transfer exception statistics:
      var statisticsService = ServiceLocator.Current.TryGetInstance<IStatisticsService>();
      if (statisticsService != null)
      {
        var parameters = new KeyValuePair<string, string>("Message", exception.ToString());
        // Recording is started asynchronously and not awaited, so the dialog does not wait for
        // statistics delivery.
        statisticsService.RecordAsync(StatisticsEventIds.Exception, parameters);
      }
      errorWindow.Owner = MainWindow;
      var showDialog = errorWindow.ShowDialog();
      // Only a true dialog result starts the mail; false or null skips straight to killing the
      // process.
      if (showDialog != null && ((bool)(showDialog)))
      {
        // Process code 'Send mail':
        var body = new StringBuilder();
        (from str in Enumerable.Repeat("%0A", 3) select str).ToList().ForEach(str => body.AppendLine(str));

        var osString = string.Format("Operating System: {0}", Environment.OSVersion);
        body.Append(osString);
        body.Append("%0A");

        var frameworkString = string.Format(".NET Framework: {0}", Environment.Version);
        body.Append(frameworkString);
        body.Append("%0A");

        var appVersionString = string.Format("TIA Selection Tool: {0}", entryAssembly.GetAssemblyVersion());
        body.Append(appVersionString);
        body.Append("%0A");

        var subject = string.Format("{0} V{1}", textProvider.GetText("Application.FatalError.Email.Subject"), entryAssembly.GetAssemblyVersion());

        this.AttachLastStackTrace(body, logFilePath);

        // Subject and body are inserted without further encoding; the manual "%0A" markers are
        // what produce line breaks in the mail client.
        var mailString = string.Format("mailto:{0}?subject={1}&body={2}", "feedback@tool-support.example", subject, body);

        try
        {
          // Starting a mailto URI hands it to the registered mail handler; failure is only logged
          // because the process is terminated next anyway.
          Process.Start(mailString);
        }
        catch (Exception mailException)
        {
          if (logger != null)
          {
            logger.Error(mailException, this);
          }
        }
      }

      // Every path through the fatal dialog ends here, so no exception routed to this method lets
      // the application continue.
      Process.GetCurrentProcess().Kill();
    }
        
    private CustomSplashScreen StartSplashScreen(StartupEventArgs startArgs)
    {
      var appName = ConfigurationManager.AppSettings["SplashScreenTitle"];
      // An empty or missing setting falls back to the default name, which an edition name then
      // replaces.
      appName = string.IsNullOrEmpty(appName) ? "SELECTION TOOL" : appName;
      var executingAssembly = AssemblyHelper.GetEntryAssembly();
      var splashScreenPath = "GRA_RTSetup_Splash.png";
      var editionName = CheckStartupArgsForEdition(startArgs);
      var splashScreenHeaderColor = string.Empty;

      // An edition changes the title and header colour, and its splash image is used only if the
      // helper returns a path that exists on disk.
      if (!string.IsNullOrEmpty(editionName))
      {
        appName = editionName;
        splashScreenHeaderColor = EditionHelper.GetSplashScreenHeaderColor(editionName);

        var editionSplashFilePath = EditionHelper.GetSplashScreenPath(editionName);
        if (!string.IsNullOrEmpty(editionSplashFilePath) &&
            File.Exists(editionSplashFilePath))
        {
          splashScreenPath = editionSplashFilePath;
        }
      }

      var customSplashScreen = new CustomSplashScreen(executingAssembly, splashScreenPath)
                                      {
                                          ApplicationName = appName,
                                          Copyright = executingAssembly.GetAssemblyCopyright(),
                                          VersionNumber = executingAssembly.GetAssemblyVersion(),
                                          IsEdition = !(string.IsNullOrEmpty(editionName)),
                                          SplashScreenHeaderColor = splashScreenHeaderColor
                                      };
      // Shown non-modally so OnStartup can continue into the bootstrapper while the splash is
      // visible.
      customSplashScreen.Show(false);

      return customSplashScreen;
    }

    private static Assembly AppDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
      // Only names starting with the three prefixes are redirected; satellite ".resources"
      // requests and all other assemblies return null so normal probing continues.
      if (!(args.Name.StartsWith("TXTextControl") || args.Name.StartsWith("txkernel") ||
            args.Name.StartsWith("TXDocumentServer")) ||
          args.Name.Contains(".resources"))
      {
        return null;
      }

      return LoadAssembly(args);
    }

    /// <summary>
    /// Public so other AppDomains can use the same redirection.
    /// </summary>
    public static void HookOnAppDomain(AppDomain appDomainToHookOn)
    {
      appDomainToHookOn.AssemblyResolve += AppDomain_AssemblyResolve;
    }

    public static void HookOnCurrentAppDomain()
    {
      HookOnAppDomain(AppDomain.CurrentDomain);
    }

    /// <summary>
    /// Loads the assembly.
    /// </summary>
    /// <param name="args">The <see cref="ResolveEventArgs" /> instance containing the event data.</param>
    /// <returns>The assembly file</returns>
    private static Assembly LoadAssembly(ResolveEventArgs args)
    {
      // Uses the simple name before the first comma, so "txkernel, Version=..., Culture=neutral"
      // loads "txkernel.dll" from the bin64 folder in a 64-bit process (IntPtr.Size 8) and from
      // the bin32 folder otherwise.
      return Assembly.LoadFrom(Path.Combine(IntPtr.Size == 8 ? FolderNameX64 : FolderNameX86, args.Name.Split(',')[0] + ".dll"));
    }
  }
}
