/*
 * Presents one project element in the project details. From the wrapped Identifiable it derives a
 * device type text, a side image and a rules view, and it offers commands to open the element or
 * its settings. The type text and the image need the element to be a Device with a non-empty
 * DeviceTypeId; otherwise both yield null. The image and rules presenters are built on first read
 * and then reused, while the type text is looked up again on every read with the current culture.
 * The constructor creates the commands, so they exist as soon as the instance does.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer;
using Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Program.Modules.Projects.ValueObjects;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Program.Modules.Projects.ViewModels.Details
{
	/// <summary>
	/// <see cref="ProjectItemViewModelBase" />, welche ein Element repräsentiert.
	/// </summary>
	internal class DeviceItemViewModel : ProjectItemViewModelBase
	{
		#region Fields

		private readonly Identifiable _identifiable;

		private IGraphicPresenterArea _imagePresenter;
		private IRulesPresenter _rulesPresenter;

		#endregion Fields

		#region Constructors

		public DeviceItemViewModel(Identifiable identifiable) : base(identifiable)
		{
			_identifiable = identifiable;
			CreateCommands();
		}

		#endregion Constructors

		#region Public Properties

		public string DeviceTypeText
		{
			get
			{
				// A non-Device element gives a null id here, so it takes the same null return as
				// an empty id.
				var typeId = (_identifiable as Device)?.DeviceTypeId;
				if (string.IsNullOrEmpty(typeId))
				{
					return null;
				}

				// Gerätetyp-Text aus der ProduktenDB holen.
				return ProductService.GetText(typeId, LocaleAppComponent.CurrentCulture);
			}
		}

		/// <summary>
		/// Das Bild.
		/// </summary>
		public IGraphicPresenterArea ImagePresenter
		{
			get
			{
				if (null != _imagePresenter)
				{
					return _imagePresenter;
				}

				var typeId = (_identifiable as Device)?.DeviceTypeId;
				if (string.IsNullOrEmpty(typeId))
				{
					return null;
				}

				// A presenter is stored only once the factory returns one. The early null return
				// above caches nothing, so a later read tries again.
				var metaInfos = new GraphicMetaInfos(ProductService, Logger, ImageTypes.Side);

				_imagePresenter = GraphicPresenterFactory.GetGraphicPresenter(typeId, metaInfos);
				return _imagePresenter;
			}
		}

		/// <summary>
		/// Öffnet das aktuelle Gerät.
		/// </summary>
		public DelegateCommand OpenDeviceCommand { get; set; }

		/// <summary>
		/// Öffnet die Einstellungen des aktuellen Gerätes.
		/// </summary>
		public DelegateCommand OpenSettingsCommand { get; set; }

		public IRulesPresenter RulesPresenter
		{
			get
			{
				if (null != _rulesPresenter)
				{
					return _rulesPresenter;
				}

				// Unlike the image, the rules view does not need a Device, so any Identifiable is
				// passed as Source.
				var metaInfos = new RulesMetaInfos
				{
					Source = _identifiable,
					Mode = VisualizationMode.MakeAndBreak
				};

				_rulesPresenter = RulesPresenterFactory.GetPresenter(metaInfos);
				return _rulesPresenter;
			}
		}

		#endregion Public Properties

		#region Methods

		private void CreateCommands()
		{
			OpenDeviceCommand = new DelegateCommand(OnOpenDeviceCommandExecute, OnOpenDeviceCommandCanExecute);
			OpenSettingsCommand = new DelegateCommand(OnOpenSettingsCommandExecute, OnOpenSettingsCommandCanExecute);
		}

		private static bool OnOpenDeviceCommandCanExecute()
		{
			return true;
		}

		private void OnOpenDeviceCommandExecute()
		{
			// The element is selected first, and only then does GotoDevice run.
			SelectIdentifiable();
			GotoDevice();
		}

		private static bool OnOpenSettingsCommandCanExecute()
		{
			return true;
		}

		private void OnOpenSettingsCommandExecute()
		{
			// The flag is set before the message carrying this item is published.
			ShowContextMenuBar = true;
			Messenger.Publish(new ContextBarMessage(this));
		}

		#endregion Methods
	}
}
