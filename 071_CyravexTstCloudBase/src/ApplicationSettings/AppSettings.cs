/*
 * Exposes the application's user settings through IAppSettings by wrapping one Properties.Settings
 * instance that the constructor creates and seeds with defaults. Most setters write straight into
 * that instance and call Save at once, so each assignment is persisted individually. Other members
 * are plain in-memory auto-properties, fixed values, or no-ops that return fresh empty lists.
 * Change and saving notifications from the wrapped settings are re-raised through this class's own
 * events, and the edition name is read lazily from an XML file and cached.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Collections;
using Cyravex.IO;
using Cyravex.Person;
using Cyravex.Properties;
using Cyravex.Reflection;
using Cyravex.ServiceLocation;

namespace Cyravex.TstCloud.Base.ApplicationSettings
{
	public class AppSettings : IAppSettings
	{
		private static readonly DateTime DefaultCopyrightDate = new DateTime(2015, 1, 1);
		private readonly Properties.Settings _settings;
		private string _actualEdition;

		public AppSettings()
		{
			// The defaults are assigned before the handlers below are attached, so these
			// assignments never reach OnPropertyChanged.
			_settings = new Properties.Settings
			{
				OrderListSortDirection = "Ascending",
				OrderListGrouping = "DeviceName",
				ShowPreAccessoriesInfo = true,
				ShowProjectNotice = true,
				AutoUpdate = true,
				LastView = "SET.VIE.PORT",
				StartView = "SET.VIE.PORT"
			};
			_settings.PropertyChanged += OnPropertyChanged;
			_settings.SettingsSaving += OnSettingsSaving;
		}

		public string ActualEdition
		{
			get
			{
				// An empty cached value counts as not loaded, so the file is read again on every
				// call until it yields a non-empty name.
				if (!string.IsNullOrEmpty(_actualEdition))
					return _actualEdition;
				// If the app domain has no DataDirectory entry, GetData returns null and ToString
				// throws a NullReferenceException.
				string dataDir = AppDomain.CurrentDomain.GetData("DataDirectory").ToString();
				string editionPath = Path.Combine(dataDir, "Editions", "ActualEdition.xml");
				_actualEdition = EditionHelper.GetCurrentEditionName(editionPath);
				return _actualEdition;
			}
			set
			{
				_actualEdition = value;
				// The cache is replaced directly, so later reads return this value without reading
				// the edition file again.
				EditionHelper.SaveActualEdition(value);
			}
		}

		public string ApplicationTitle
		{
			get { return "TIA Selection Tool Web"; }
		}


		public string AppVersion
		{
			// The getter always reports the entry assembly's file version; the setter's value goes
			// to _settings.Version and is saved, but this getter does not read it back.
			get { return AssemblyHelper.GetEntryAssembly().GetAssemblyFileVersion(); }
			set
			{
				_settings.Version = value;
				Save();
			}
		}


		public bool AutoUpdate
		{
			get { return _settings.AutoUpdate; }
			set
			{
				_settings.AutoUpdate = value;
				Save();
			}
		}


		private IEnumerable<Cyravex.Person.Person> Contacts
		{
			// Creates and stores an empty PersonCollection on first access, so _settings.Contacts
			// is non-null from then on.
			get { return _settings.Contacts ?? (_settings.Contacts = new PersonCollection()); }
		}


		public DateTime CopyrightDate
		{
			get
			{
				DateTime now = DateTime.Now;
				// Example: if the current time is before DefaultCopyrightDate,
				// DefaultCopyrightDate is returned; otherwise the current time is.
				return now > DefaultCopyrightDate ? now : DefaultCopyrightDate;
			}
		}


		public string CredentialsUser { get; set; }


		public string CredentialsWord { get; set; }


		public string DefaultEditorUser { get; set; }


		public string DefaultSaveLocation
		{
			get { return _settings.DefaultSaveLocation; }
			set
			{
				_settings.DefaultSaveLocation = value;
				Save();
			}
		}


		public string DeviceId
		{
			get
			{
				if (!String.IsNullOrEmpty(_settings.DeviceId))
					return _settings.DeviceId;
				// A 30-character key is generated and saved on the first read, so every later read
				// returns the same identifier.
				_settings.DeviceId = KeyGenerator.GenerateKey(30);
				Save();
				return _settings.DeviceId;
			}
			set
			{
				// An empty string is rejected as well as null, and both cases throw
				// ArgumentNullException.
				if (String.IsNullOrEmpty(value))
					throw new ArgumentNullException("value");
				_settings.DeviceId = value;
				Save();
			}
		}


		public IEnumerable<string> EditionSettings
		{
			// Returns a new empty list on each call; AddEditionSetting and RemoveEditionSetting do
			// nothing.
			get { return new List<string>(); }
		}


		public string IpcCapdFilePath
		{
			get
			{
				string fileName = ConfigurationManager.AppSettings["IpcCapdFile"];
				// A missing or empty IpcCapdFile entry in the application configuration raises
				// FileNotFoundException.
				if (string.IsNullOrEmpty(fileName))
				{
					throw new FileNotFoundException("No value found for required setting IpcCapdFile");
				}

				// Only the bare file name is passed to the resource service, e.g. "graph.xml"
				// becomes "graph".
				string filenameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
				return ServiceLocator.Current.GetInstance<IXmlResourceService>().GetPathOfProductDefinitionGraph(filenameWithoutExtension);
			}
			set { }
		}

		public bool IsHeadquaterVersion
		{
			// Always true; the setter discards its value.
			get { return true; }
			set { }
		}

		public string Language
		{
			get { return _settings.Language; }
			set
			{
				_settings.Language = value;
				_settings.GetSettings();
				Save();
			}
		}

		public string LanguagePreview { get; set; }

		public DateTime LastReadTimeNewsItemPublishDate { get; set; }

		public string LastUsedNetworkConfigurator { get; set; }

		public string LastView
		{
			get { return _settings.LastView; }
			set
			{
				_settings.LastView = value;
				Save();
			}
		}

		public bool LicenseConsidered
		{
			get { return _settings.LicenseConsidered; }
			set
			{
				_settings.LicenseConsidered = value;
				Save();
			}
		}

		public string OrderListGrouping
		{
			get { return _settings.OrderListGrouping; }
			set
			{
				_settings.OrderListGrouping = value;
				Save();
			}
		}

		public string OrderListSortDirection
		{
			get { return _settings.OrderListSortDirection; }
			set
			{
				_settings.OrderListSortDirection = value;
				Save();
			}
		}

		public string OrderListSorting
		{
			get { return _settings.OrderListSorting; }
			set
			{
				_settings.OrderListSorting = value;
				Save();
			}
		}

		public bool PortalAppNavigationClosed
		{
			get { return _settings.PortalAppNavigationClosed; }
			set
			{
				_settings.PortalAppNavigationClosed = value;
				Save();
			}
		}

		public string PriceSource
		{
			get { return _settings.PriceSource; }
			set
			{
				_settings.PriceSource = value;
				Save();
			}
		}

		public string PrintSaveFilePath { get; set; }

		public bool PrivacyPolicyDeclined
		{
			get { return _settings.PrivacyPolicyDeclined; }
			set
			{
				_settings.PrivacyPolicyDeclined = value;
				Save();
			}
		}

		[Obsolete("Alternativ RecentProjects verwenden.")]
		public IEnumerable<string> RecentFiles
		{
			get; set;
		}

		#region Implementation of IAppSettings

		public IEnumerable<Cyravex.IO.FileInfo> RecentProjects
		{
			get;
		}

		#endregion

		public bool SaveCredentials { get; set; }

		public string SelectedProjectView
		{
			get { return _settings.SelectedProjectView; }
			set
			{
				_settings.SelectedProjectView = value;
				Save();
			}
		}

		public bool ShowDc24VoltNetworkConfigurator { get; set; }

		public bool ShowDeviceDimensionRulers { get; set; }

		public bool ShowPreAccessoriesInfo
		{
			get { return _settings.ShowPreAccessoriesInfo; }
			set
			{
				_settings.ShowPreAccessoriesInfo = value;
				Save();
			}
		}


		public bool ShowProjectNotice
		{
			get { return _settings.ShowProjectNotice; }
			set
			{
				_settings.ShowProjectNotice = value;
				Save();
			}
		}


		public string[] StartParameter { get; set; }


		public string StartView
		{
			get { return _settings.StartView; }
			set
			{
				_settings.StartView = value;
				Save();
			}
		}

		public void AddContact(params Cyravex.Person.Person[] contacts)
		{
			if (contacts == null)
				throw new ArgumentNullException(nameof(contacts));
			// Each contact is checked against the collection as it grows, so a duplicate inside
			// the same array also throws. Contacts added before the throw stay in memory, but Save
			// is skipped.
			contacts.ForEach(contact =>
			{
				// Reading Contacts here creates the collection if needed, so the Add on
				// _settings.Contacts that follows has a collection to work on.
				if (Contacts.Contains(contact))
					throw new Exception("duplicated item.");
				_settings.Contacts.Add(contact);
			});
			Save();
		}

		public void AddEditionSetting(string value) { }

		[Obsolete("Alternativ AddRecentProject verwenden.")]
		public void AddRecentFile(string file)
		{
			// The file itself is not stored; the event is raised with null arguments.
			RecentFilesChanged?.Invoke(this, null);
		}

		public void AddRecentProject(Cyravex.IO.FileInfo fileInfo) { }

		public XDocument ExportSettings()
		{
			// Returns the wrapped settings serialized as XML; ImportSettings is the matching
			// reverse operation.
			return _settings?.GetSettings();
		}

		public IEnumerable<Cyravex.Person.Person> GetContacts()
		{
			return Contacts;
		}

		[Obsolete("Alternativ GetRecentProjects() verwenden.")]
		public IEnumerable<string> GetRecentFiles(string fileExtension)
		{
			return new List<string>();
		}

		public IEnumerable<Cyravex.IO.FileInfo> GetRecentProjects(string fileExtension)
		{
			return new List<Cyravex.IO.FileInfo>();
		}

		public void ImportSettings(XDocument settingsContent)
		{
			if (settingsContent == null)
				throw new ArgumentNullException(nameof(settingsContent));
			// Applies the imported XML to the wrapped settings without calling Save.
			_settings?.SetSettings(settingsContent);
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The original sender, which is the wrapped Settings object, is passed on rather than
			// this instance.
			PropertyChanged?.Invoke(sender, e);
		}

		private void OnSettingsSaving(object sender, CancelEventArgs e)
		{
			SettingsSaving?.Invoke(sender, e);
		}

		public void RemoveContact(params Cyravex.Person.Person[] contacts)
		{
			if (contacts == null)
				throw new ArgumentNullException(nameof(contacts));
			// Goes directly to _settings.Contacts without the lazy creation done by the Contacts
			// getter; Save runs once after all removals.
			contacts.ForEach(contact => { _settings.Contacts.Remove(contact); });
			Save();
		}

		public void RemoveEditionSetting(string value) { }

		public void ResetDefaultSettings() { }

		/// <summary>
		/// Every write-through setter and the contact methods call this to persist immediately.
		/// </summary>
		public void Save()
		{
			_settings?.Save();
		}

		#region Implementation of INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		public event NotifyCollectionChangedEventHandler RecentFilesChanged;

		public event SettingsSavingEventHandler SettingsSaving;
	}
}
