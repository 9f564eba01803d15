using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Globalization;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Mvvm;
using Expression = System.Linq.Expressions.Expression;
using MessageBox = System.Windows.MessageBox;
using MessageBoxResult = System.Windows.MessageBoxResult;



namespace Cyravex.Base.Windows.Prism.Dialogs
{
	/// <summary>
	/// Opens WPF dialogs and message boxes and creates Windows Forms file and folder pickers; owner
	/// windows are resolved from views registered through the IsRegisteredView attached property.
	/// </summary>
	public class DialogService : IDialogService
	{
		/// <summary>
		/// The only two values OpenDialog accepts as its mode; any other string makes it throw
		/// DialogServiceException.
		/// </summary>
		public const string Modal = "MODAL";
		public const string NoModal = "NOMODAL";
		private const string DefaultTiaFilePath = "DefaultTiaFilePath";

		/// <summary>
		///     Dependency property to enable provider based services uring the XAML.
		/// </summary>
		public static readonly DependencyProperty IsRegisteredViewProperty = DependencyProperty.RegisterAttached(
			"IsRegisteredView", typeof(bool), typeof(DialogService),
			new UIPropertyMetadata(IsRegisteredViewPropertyChanged));
		/// <summary>
		///     All registered views.
		/// </summary>
		private readonly HashSet<FrameworkElement> _views;


		/// <summary>
		///     Initializes a new instance of the <see cref="DialogService" /> class.
		/// </summary>
		public DialogService()
		{
			// A HashSet, so registering the same view twice keeps a single entry.
			_views = new HashSet<FrameworkElement>();
		}


		#region Implementation of IDialogService

		public System.Collections.ObjectModel.ReadOnlyCollection<FrameworkElement> Views
		{
			get
			{
				// Returns a snapshot copy, so later Register or Unregister calls do not change a
				// list already handed out.
				return new System.Collections.ObjectModel.ReadOnlyCollection<FrameworkElement>(_views.ToList());
			}
		}

		/// <summary>
		///     Shows a localized user message.
		/// </summary>
		/// <param name="provider">The <see cref="ITextProvider{T}" />.</param>
		/// <param name="messageBoxTextId">The id of the message text.</param>
		/// <param name="titleId">the id of the message title.</param>
		/// <param name="localeIndependentText">If the message box should be shown in the global or the app specific language.</param>
		public MessageBoxResult ShowLocalizedMessageBox(ITextProvider<string> provider, string messageBoxTextId,
			string titleId, string localeIndependentText, MessageBoxButton button, MessageBoxImage icon)
		{
			if (provider == null)
			{
				throw new ArgumentNullException(nameof(provider));
			}

			return LocaleTextMessageBox.Show(provider, messageBoxTextId, titleId, localeIndependentText, button, icon);
		}

        /// <summary>
        /// Shows a message box.
        /// </summary>
        /// <param name="ownerViewModel">The <see cref="IViewModelBase"/>.</param>
        /// <param name="messageBoxText">The message text.</param>
        /// <param name="title">The dialog title.</param>
        /// <param name="button">The message box button.</param>
        /// <param name="icon">The message box image.</param>
        public MessageBoxResult ShowMessageBox(IViewModelBase ownerViewModel, string messageBoxText, string title, MessageBoxButton button, MessageBoxImage icon)
        {
            // FindOwnerWindow throws DialogServiceException when no view is registered, so this
            // overload needs at least one registered view.
            return MessageBox.Show(FindOwnerWindow(ownerViewModel), messageBoxText, title, button, icon);
        }

		public MessageBoxResult ShowMessageBox(string message, string title, MessageBoxButton button,
			MessageBoxImage icon)
		{
			return MessageBox.Show(message, title, button, icon);
		}

		/// <summary>
		///     Creates a windows folder dialog.
		/// </summary>
		/// <param name="directoryPath">Path of a directory to browse fore. When is <c>null</c> the current directory is used, if available.</param>
		/// <returns>A folder browser dialog.</returns>
		public FolderBrowserDialog CreateFolderBrowserDialog(string directoryPath)
		{
			return directoryPath == null
				? new FolderBrowserDialog()
				: new FolderBrowserDialog {SelectedPath = directoryPath};
		}

		public FileDialog CreateOpenFileDialog(string defaultExt, string format)
		{
			return CreateOpenFileDialog(defaultExt, format, null, null);
		}

		public FileDialog CreateOpenFileDialog(string defaultExt, string format, string initialDirectory, string fileName)
		{
			// DefaultExt and Filter are built from defaultExt without its dot; "xml" and "XML
			// files" give the filter "XML files|*.xml".
			OpenFileDialog fileDialog = new OpenFileDialog
			                            {
				                            DefaultExt = $"*.{defaultExt}",
				                            Filter = $"{format}|*.{defaultExt}"
			                            };

			if (!String.IsNullOrEmpty(initialDirectory))
			{
				fileDialog.InitialDirectory = initialDirectory;
			}
			if (!String.IsNullOrEmpty(fileName))
			{
				fileDialog.FileName = fileName;
			}

			return fileDialog;
		}


		public FileDialog CreateOpenFileDialog(IEnumerable<FileDialogFilterTuple> filters, string initialDirectory,
			string fileName)
		{
			OpenFileDialog fileDialog = new OpenFileDialog();

			string filter = string.Empty;
			// Each filter pair is joined by "|", the separator the file dialog expects between
			// description and pattern pairs. No filters give an empty filter string.
			foreach (FileDialogFilterTuple item in filters)
			{
				if (!string.IsNullOrEmpty(filter))
				{
					filter += "|";
				}
				filter += CreateFileDialogFilter(item);
			}
			fileDialog.Filter = filter;

			if (!String.IsNullOrEmpty(initialDirectory))
			{
				fileDialog.InitialDirectory = initialDirectory;
			}
			if (!String.IsNullOrEmpty(fileName))
			{
				fileDialog.FileName = fileName;
			}

			return fileDialog;
		}

		public static string CreateFileDialogFilter(FileDialogFilterTuple tuple)
		{
			// Yields "description|*.extension", for example "Text|*.txt" for type "Text" and
			// extension "txt".
			return string.Format("{0}|*.{1}", tuple.FileType, tuple.FileExtension);
		}



		public FileDialog CreateSaveFileDialog(string defaultExt, string format)
		{
			return CreateSaveFileDialog(defaultExt, format, null, null);
		}

		public FileDialog CreateSaveFileDialog(string defaultExt, string format, string initialDirectory, string fileName)
		{
			// With no initial directory given, the DefaultTiaFilePath app setting is used, after
			// environment variables in it are expanded.
			if (String.IsNullOrEmpty(initialDirectory))
			{
				initialDirectory = SetDefaultTiaFilePath();
			}

			SaveFileDialog fileDialog = new SaveFileDialog
			                            {
				                            DefaultExt = $"*.{defaultExt}",
				                            Filter = $"{format}|*.{defaultExt}"
			                            };

			if (!String.IsNullOrEmpty(initialDirectory))
			{
				fileDialog.InitialDirectory = initialDirectory;
			}
			if (!String.IsNullOrEmpty(fileName))
			{
				fileDialog.FileName = fileName;
			}

			return fileDialog;
		}

		private string SetDefaultTiaFilePath()
		{
			string filePath = ConfigurationManager.AppSettings[DefaultTiaFilePath];
			// A missing or empty setting gives an empty string, which the check below then skips,
			// leaving the dialog's own default directory.
			return !String.IsNullOrEmpty(filePath) ? Environment.ExpandEnvironmentVariables(filePath) : String.Empty;
		}


		public bool? ShowDialog<T>(IViewModelBase ownerViewModel, IViewModelBase viewModel) where T : Window
		{
			// Despite its name, this opens the dialog non-modally and returns null at once.
			return OpenDialog<T>(ownerViewModel, viewModel, NoModal, DialogResizeModus.Resize);
		}


		public bool? ShowDialogInOwenThread<T>(IViewModelBase ownerViewModel, IViewModelBase viewModel) where T : Window
		{
			// Runs on the calling thread, which needs its own dispatcher. The caller must be an
			// STA thread, since WPF windows require one.
			SynchronizationContext.SetSynchronizationContext(
				new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher));

			T dialog = New<T>();
			dialog.ResizeMode = ResizeMode.NoResize;
			dialog.DataContext = viewModel;
			// Closing the dialog shuts this thread's dispatcher down, which ends Dispatcher.Run
			// below and lets the thread finish.
			dialog.Closed +=
				(sender, e) => { Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background); };
			dialog.Show();

			// Blocks until the dialog closes, so the method always returns null and never a dialog
			// result.
			Dispatcher.Run();
			return null;
		}



		/// <summary>
		///     Shows a generic modal dialog.
		/// </summary>
		/// <typeparam name="T">The form of the dialog.</typeparam>
		/// <param name="ownerViewModel">Is the owner.</param>
		/// <param name="viewModel">The viewmodel for the dialog.</param>
		/// <param name="resizeModus">The modus the dialog can be resized.</param>
		public bool? ShowModalDialog<T>(IViewModelBase ownerViewModel, IViewModelBase viewModel,
			DialogResizeModus resizeModus = DialogResizeModus.Resize) where T : ContentControl
		{
			try
			{
				return OpenDialog<T>(ownerViewModel, viewModel, Modal, resizeModus);
			}
			catch (Exception ex)
			{
				// Any failure, including an unsupported dialog type or mode, reaches the caller
				// wrapped in DialogServiceException.
				throw new DialogServiceException("Internal dialog error. Look at inner exception.", ex);
			}
		}


		/// <summary>
		///     Shows a generic dialog.
		/// </summary>
		/// <remarks>If showing a unmodal dialog, the caller has to take the responstibility of <see cref="IViewModelBase.Dispose" />.</remarks>
		/// <typeparam name="T">The form of the dialog.</typeparam>
		/// <param name="ownerViewModel">Is the owner.</param>
		/// <param name="viewModel">The viewmodel for the dialog.</param>
		/// <param name="mode">The <see cref="DialogService.Modal" /> or <see cref="DialogService.NoModal" /> modus.</param>
		/// <param name="resizeModus">The modus the dialog can be resized.</param>
		/// <exception cref="NotImplementedException">If the form of the dialog is not a <see cref="Window" />.</exception>
		public virtual bool? OpenDialog<T>(IViewModelBase ownerViewModel, IViewModelBase viewModel, string mode,
			DialogResizeModus resizeModus) where T : ContentControl
		{
			// Only Window subclasses are supported; any other ContentControl falls through to
			// NotImplementedException.
			if (typeof(T).IsSubclassOf(typeof(Window)))
			{
				Window dialog = New<T>() as Window;
				if (dialog == null)
				{
					throw new Exception("dialog is not form type System.Controls.Window");
				}

				// The owner is resolved before the dialog is shown, so a missing registered view
				// throws here without displaying anything.
				dialog.Owner = FindOwnerWindow(ownerViewModel);
				// Keeps the dialog from growing taller than the primary screen.
				dialog.MaxHeight = SystemParameters.PrimaryScreenHeight;

				switch (resizeModus)
				{
					case DialogResizeModus.No:
					case DialogResizeModus.FixedSizeOfModel:
						dialog.ResizeMode = ResizeMode.NoResize;
						break;

					case DialogResizeModus.Resize:
					case DialogResizeModus.CanResize:
					case DialogResizeModus.Both:
					case DialogResizeModus.Size:
						dialog.ResizeMode = ResizeMode.CanResize;
						break;

					case DialogResizeModus.ContentSize:
					case DialogResizeModus.SizeToContent:
						dialog.SizeToContent = SizeToContent.WidthAndHeight;
						break;

					case DialogResizeModus.DisableDragging:
						// Once shown, a move puts the dialog back where it opened.
						dialog.ContentRendered += (sender, e) =>
						{
							var left = dialog.Left;
							var top = dialog.Top;
							dialog.LocationChanged += (s, a) => { dialog.Left = left; dialog.Top = top; };
						};
						break;
				}

				dialog.DataContext = viewModel;

				switch (mode)
				{
					case Modal:
						// Blocks until the dialog closes and returns its DialogResult.
						return dialog.ShowDialog();

					case NoModal:
						// A non-modal dialog returns null at once, and the caller keeps ownership
						// of the view model.
						dialog.Show();
						return null;

					default:
						throw new DialogServiceException("No correct dialog mode given.");
				}
			}


			throw new NotImplementedException();
		}



		public Window FindOwnerWindow(IViewModelBase viewModel)
		{
			try
			{
				// SingleOrDefault throws when more than one registered view shares this view
				// model; that error is then wrapped below.
				FrameworkElement owner = _views.SingleOrDefault(v => v.DataContext == viewModel);
				if (owner == null)
				{
					// With no view matching the view model, the first registered view is used.
					// HashSet order is not defined, so which window becomes the owner is
					// arbitrary.
					if (_views.Count > 0)
					{
						owner = _views.First();
					}
					else
					{
						throw new ArgumentException("Viewmodel is not referenced by any registered View.");
					}
				}

				// A view that is itself a Window is its own owner; any other view is looked up
				// through its containing window.
				Window ownerWindow = owner as Window ?? Window.GetWindow(owner);

				if (ownerWindow == null)
				{
					throw new InvalidOperationException("View is not contained within a Window.");
				}

				return ownerWindow;
			}
			catch (Exception ex)
			{
				throw new DialogServiceException("Could not find owner window. (Look at inner exception)", ex);
			}
		}


		/// <summary>
		///     Registers the specified view.
		/// </summary>
		/// <param name="view">The view.</param>
		public void Register(FrameworkElement view)
		{
			// A view not yet placed in a window has no window yet, so registration waits for its
			// Loaded event.
			Window ownerWindow = view as Window ?? Window.GetWindow(view);

			if (ownerWindow == null)
			{
				view.Loaded += LateRegister;
				return;
			}

			// The owner window's Closed event removes every registered view inside it, so closed
			// views do not linger in the set.
			ownerWindow.Closed += OwnerClosed;

			_views.Add(view);
		}


		/// <summary>
		///     Unregisters the specified view.
		/// </summary>
		/// <param name="view">The view.</param>
		public void Unregister(FrameworkElement view)
		{
			_views.Remove(view);
		}



		/// <summary>
		///     Regists the view after it has been loaded.
		/// </summary>
		/// <param name="sender">The source dependency property.</param>
		/// <param name="e">Not used.</param>
		private void LateRegister(object sender, RoutedEventArgs e)
		{
			FrameworkElement view = sender as FrameworkElement;
			if (view != null)
			{
				view.Loaded -= LateRegister; // Unregist event handler.
				Register(view); // Regist the view.
			}
		}

		public static T New<T>()
		{
			Type t = typeof(T);
			// Compiles an expression that calls T's parameterless constructor; T must have one, or
			// building the expression throws.
			LambdaExpression ctor =
				Expression.Lambda(Expression.Block(t, Expression.New(t)));
			return ((Func<T>) ctor.Compile())();
		}

		/// <summary>
		///     Gets the value for the attached dependency property <see cref="IsRegisteredViewProperty" />.
		/// </summary>
		/// <param name="target">The element which has the property.</param>
		/// <returns>The value for <see cref="IsRegisteredViewProperty" />.</returns>
		public static bool GetIsRegisteredView(FrameworkElement target)
		{
			return (bool) target.GetValue(IsRegisteredViewProperty);
		}


		/// <summary>
		///     Sets the value for the attached dependency property <see cref="IsRegisteredViewProperty" />.
		/// </summary>
		/// <param name="target">The element which has the property.</param>
		/// <param name="value">The value for the property.</param>
		public static void SetIsRegisteredView(FrameworkElement target, bool value)
		{
			target.SetValue(IsRegisteredViewProperty, value);
		}
		/// <summary>
		///     IsRegisteredView dependency property callback.
		/// </summary>
		/// <param name="target">The source dependency property.</param>
		/// <param name="e">The event arguments holding the new value.</param>
		private static void IsRegisteredViewPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			// Skipped in the designer, where no service locator is set up.
			if (DesignerProperties.GetIsInDesignMode(target))
			{
				return;
			}

			FrameworkElement element = target as FrameworkElement;
			if (element == null)
			{
				return;
			}

			// Both branches go through the IDialogService from the service locator, not
			// necessarily this instance.
			if ((bool) e.NewValue)
			{
				// Registers the view and owner window.
				ServiceLocator.Current.GetInstance<IDialogService>().Register(element);
			}
			else
			{
				// Unregist the view by the remove the ownder window
				ServiceLocator.Current.GetInstance<IDialogService>().Unregister(element);
			}
		}



		/// <summary>
		///     Handles the closed event of the owner window.
		/// </summary>
		/// <param name="sender">The source dependency property.</param>
		/// <param name="e">Not used.</param>
		private void OwnerClosed(object sender, EventArgs e)
		{
			Window owner = sender as Window;
			if (owner != null)
			{
				IEnumerable<FrameworkElement> registeredViews =
					_views.Where(view => Equals(Window.GetWindow(view), owner)).ToArray();

				foreach (FrameworkElement view in registeredViews)
				{
					Unregister(view);
				}
			}
		}

		#endregion
	}
}
