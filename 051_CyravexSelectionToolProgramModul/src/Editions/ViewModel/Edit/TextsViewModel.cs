/*
 * Edits an edition's replacement texts for a fixed set of text ids in seven languages, and moves
 * them to and from a tab-separated file. Load sets the base languages and text ids, copies the
 * edition's matching texts into _allReplacedTexts, and selects the first language and text.
 * Choosing a language rebuilds BaseTexts from the locale service and selects its first entry,
 * which in turn filters Translations. Import replaces _allReplacedTexts from a file, Export writes
 * it out, and Save copies its non-empty values into Edition.Texts. Only Save changes the edition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using Cyravex.Base.Services;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Data;
using Cyravex.IO;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Program.Modules.Editions.ViewModel.Edit
{
	internal sealed class TextsViewModel : EditionEditViewModelBase
	{
		/// <summary>
		/// The columns are the text id, the original German text, then the seven edition languages;
		/// Import rejects a file with any other column count.
		/// </summary>
		private const int CsvColumnsCount = 9;
		private readonly ICsvService _csvService;
		private readonly IDialogService _dialogService;
		private readonly ILocaleTextService _localeTextService;
		private readonly ITextProvider<string> _textProvider;

		/// <summary>
		/// Working copy of the edition's texts, filled by LoadReplacedTexts or Import and read by
		/// Export, HasChanges, RefreshTranslations and Save.
		/// </summary>
		private IEnumerable<Translation> _allReplacedTexts;
		private IEnumerable<Translation> _baseTexts;
		private string _selectedBaseLanguage;
		private Translation _selectedBaseText;
		/// <summary>
		/// Only these ids are loaded, exported or accepted on import; LoadTextIds sets a single id.
		/// </summary>
		private IEnumerable<string> _textIds;
		private IEnumerable<Translation> _translations;

		public TextsViewModel(Edition edition)
			: base(edition)
		{
			_localeTextService = ServiceLocator.Current.GetInstance<ILocaleTextService>();
			_dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
			_textProvider = ServiceLocator.Current.GetInstance<ITextProvider<string>>();
			_csvService = ServiceLocator.Current.GetInstance<ICsvService>();

			ExportCommand = new DelegateCommand(OnExportCommandExecute);
			ImportCommand = new DelegateCommand(OnImportCommandExecute);

			Load();
		}

		public List<string> BaseLanguages { get; set; }

		public IEnumerable<Translation> BaseTexts
		{
			get { return _baseTexts; }
			set
			{
				if (Equals(value, _baseTexts))
					return;

				_baseTexts = value;
				RaisePropertyChanged(() => BaseTexts);
			}
		}

		public override string ViewTextId => TextsTextId;
		public DelegateCommand ExportCommand { get; private set; }
		public DelegateCommand ImportCommand { get; private set; }

		public string SelectedBaseLanguage
		{
			get { return _selectedBaseLanguage; }
			set
			{
				_selectedBaseLanguage = value;
				RaisePropertyChanged(() => SelectedBaseLanguage);
				RefreshBaseTexts();
				// Selecting a language always selects the first base text, so BaseTexts must not
				// be empty; this also refreshes Translations.
				SelectedBaseText = BaseTexts.First();
			}
		}

		public Translation SelectedBaseText
		{
			get { return _selectedBaseText; }
			set
			{
				_selectedBaseText = value;
				RaisePropertyChanged(() => SelectedBaseText);
				RefreshTranslations();
			}
		}

		public IEnumerable<Translation> Translations
		{
			get { return _translations; }
			set
			{
				if (Equals(value, _translations))
					return;

				_translations = value;
				RaisePropertyChanged(() => Translations);
			}
		}

		private void Export(string filePath)
		{
			DataTable dataTable = GetExportData();
			// The writer gets a header row and a tab as separator.
			CsvWriter<DataRow> csvWriter = _csvService.CreateCsvWriter<DataRow>(filePath, true,
				'\t'.ToString(CultureInfo.InvariantCulture));

			foreach (string column in GetCsvColumns())
			{
				// Each column reads its DataRow cell by the same localized header that
				// GetExportData used as the column name, so both must come from GetCsvColumns.
				string columnName = column;
				csvWriter.AddColumn(column, x => x[columnName].ToString());
			}

			_csvService.WriteCsvFileContent(csvWriter, dataTable.Rows.ToList());
			// The file is written as UTF-16, which Encoding.Unicode selects.
			_csvService.FinishCsvWriter(csvWriter, Encoding.Unicode);

			// Opens the written file with the program the shell associates with its extension.
			Process.Start(filePath);
		}

		private IEnumerable<string> GetCsvColumns()
		{
			// Headers are localized texts whose order matches the index positions used in
			// GetExportData and Import. If two headers resolve to the same text,
			// DataTable.Columns.Add throws a duplicate name error.
			return new List<string>
			{
				_textProvider.GetText(@"Editions.Texts.CSV.TextId"),
				_textProvider.GetText(@"Editions.Texts.CSV.OriginalDe"),
				_textProvider.GetText(@"Editions.Texts.CSV.EditionDe"),
				_textProvider.GetText(@"Editions.Texts.CSV.EditionEn"),
				_textProvider.GetText(@"Editions.Texts.CSV.EditionSp"),
				_textProvider.GetText(@"Editions.Texts.CSV.EditionFr"),
				_textProvider.GetText(@"Editions.Texts.CSV.EditionIt"),
				_textProvider.GetText(@"Editions.Texts.CSV.EditionRu"),
				_textProvider.GetText(@"Editions.Texts.CSV.EditionCh")
			};
		}

		private DataTable GetExportData()
		{
			var dataTable = new DataTable();

			foreach (string column in GetCsvColumns())
			{
				dataTable.Columns.Add(column, typeof (string));
			}

			// One row per text id; a language with no replaced text gets an empty cell.
			foreach (string textId in _textIds)
			{
				List<Translation> translations = _allReplacedTexts.Where(text => text.TextId == textId).ToList();
				Translation deTranslation = translations.FirstOrDefault(text => text.Language == @"de");
				Translation enTranslation = translations.FirstOrDefault(text => text.Language == @"en");
				Translation esTranslation = translations.FirstOrDefault(text => text.Language == @"es");
				Translation frTranslation = translations.FirstOrDefault(text => text.Language == @"fr");
				Translation itTranslation = translations.FirstOrDefault(text => text.Language == @"it");
				Translation ruTranslation = translations.FirstOrDefault(text => text.Language == @"ru");
				Translation zhTranslation = translations.FirstOrDefault(text => text.Language == @"zh");

				DataRow dataRow = dataTable.NewRow();

				dataRow[0] = textId;
				// Column 1 holds the current German text from the locale service, for reference
				// only; Import does not read it.
				dataRow[1] = _localeTextService.GetText(textId, new CultureInfo(GetLanguageCode(@"Editions.Texts.German")));
				dataRow[2] = deTranslation == null ? string.Empty : deTranslation.TextValue;
				dataRow[3] = enTranslation == null ? string.Empty : enTranslation.TextValue;
				dataRow[4] = esTranslation == null ? string.Empty : esTranslation.TextValue;
				dataRow[5] = frTranslation == null ? string.Empty : frTranslation.TextValue;
				dataRow[6] = itTranslation == null ? string.Empty : itTranslation.TextValue;
				dataRow[7] = ruTranslation == null ? string.Empty : ruTranslation.TextValue;
				dataRow[8] = zhTranslation == null ? string.Empty : zhTranslation.TextValue;

				dataTable.Rows.Add(dataRow);
			}

			return dataTable;
		}

		private static string GetLanguageCode(string languageTextId)
		{
			// Maps a language text id to its culture code, for example TextIds.French gives "fr";
			// any other id throws EditionException.
			switch (languageTextId)
			{
				case TextIds.German:
					return @"de";
				case TextIds.English:
					return @"en";
				case TextIds.Spanish:
					return @"es";
				case TextIds.French:
					return @"fr";
				case TextIds.Italian:
					return @"it";
				case TextIds.Russian:
					return @"ru";
				case TextIds.Chinese:
					return @"zh";
			}
			throw new EditionException(@"unknown language: " + languageTextId);
		}

		public override bool HasChanges()
		{
			// compare count because translations that are not part of the edition are not added to the hash set 
			if (_allReplacedTexts.Count(text => !string.IsNullOrEmpty(text.TextValue)) != Edition.Texts.Count)
				return true;

			// With equal counts, a non-empty working text missing from the set means a changed
			// value. For example, the edition holds German "A" and an import brings German "B":
			// both counts are 1, but Contains fails, so the result is true.
			return _allReplacedTexts.Any(text => !string.IsNullOrEmpty(text.TextValue) && !Edition.Texts.Contains(text));
		}

		private List<string> Import(string filePath)
		{
			// Reads the whole tab-separated file, using its first row as column names.
			DataTable dataTable = _csvService.CreateCsvReader(filePath, true, '\t'.ToString(CultureInfo.InvariantCulture))
				.GetCsvContentFromCsvParser();

			// Checked before any row is read, so a file with the wrong shape leaves the working
			// texts untouched.
			if (dataTable.Columns.Count != CsvColumnsCount)
				throw new EditionException(string.Format(_textProvider.GetText(TextIds.ColumnCountError), CsvColumnsCount));

			var errors = new List<string>();
			var texts = new List<Translation>();
			foreach (DataRow row in dataTable.Rows)
			{
				string textId = row[0].ToString();
				string deText = row[2].ToString();
				string enText = row[3].ToString();
				string spText = row[4].ToString();
				string frText = row[5].ToString();
				string itText = row[6].ToString();
				string ruText = row[7].ToString();
				string zhText = row[8].ToString();

				// Unknown ids are reported and skipped, and the remaining rows still load.
				if (!_textIds.Contains(textId))
				{
					errors.Add(string.Format(_textProvider.GetText(TextIds.TextIdNotFound), textId));
					continue;
				}

				// Empty cells add nothing, so a blank cell in the file removes that language's
				// text once Save runs.
				if (!string.IsNullOrEmpty(deText))
					texts.Add(new Translation(textId, @"de", deText));
				if (!string.IsNullOrEmpty(enText))
					texts.Add(new Translation(textId, @"en", enText));
				if (!string.IsNullOrEmpty(spText))
					texts.Add(new Translation(textId, @"es", spText));
				if (!string.IsNullOrEmpty(frText))
					texts.Add(new Translation(textId, @"fr", frText));
				if (!string.IsNullOrEmpty(itText))
					texts.Add(new Translation(textId, @"it", itText));
				if (!string.IsNullOrEmpty(ruText))
					texts.Add(new Translation(textId, @"ru", ruText));
				if (!string.IsNullOrEmpty(zhText))
					texts.Add(new Translation(textId, @"zh", zhText));
			}

			// Replaces the whole working copy rather than merging: texts absent from the file are
			// gone, even when errors were reported.
			_allReplacedTexts = texts;
			return errors;
		}

		public override void Load()
		{
			LoadBaseLanguages();
			LoadTextIds();
			LoadReplacedTexts();
			RefreshView();
		}

		/// <summary>
		/// The order sets the default, since RefreshView picks the first entry, German.
		/// </summary>
		private void LoadBaseLanguages()
		{
			BaseLanguages = new List<string>
			{
				TextIds.German,
				TextIds.English,
				TextIds.Spanish,
				TextIds.French,
				TextIds.Italian,
				TextIds.Russian,
				TextIds.Chinese
			};
		}

		private void LoadReplacedTexts()
		{
			var texts = new List<Translation>();

			// For each listed id, keeps only the first edition entry per language; entries for
			// other ids or languages are left out of the working copy.
			foreach (string id in _textIds)
			{
				string textId = id;
				var translations = Edition.Texts.Where(text => text.TextId == textId).ToList();

				Translation deTranslation = translations.FirstOrDefault(text => text.Language == @"de");
				Translation enTranslation = translations.FirstOrDefault(text => text.Language == @"en");
				Translation esTranslation = translations.FirstOrDefault(text => text.Language == @"es");
				Translation frTranslation = translations.FirstOrDefault(text => text.Language == @"fr");
				Translation itTranslation = translations.FirstOrDefault(text => text.Language == @"it");
				Translation ruTranslation = translations.FirstOrDefault(text => text.Language == @"ru");
				Translation zhTranslation = translations.FirstOrDefault(text => text.Language == @"zh");

				if (deTranslation != null)
					texts.Add(new Translation(id, @"de", deTranslation.TextValue));

				if (enTranslation != null)
					texts.Add(new Translation(id, @"en", enTranslation.TextValue));

				if (esTranslation != null)
					texts.Add(new Translation(id, @"es", esTranslation.TextValue));

				if (frTranslation != null)
					texts.Add(new Translation(id, @"fr", frTranslation.TextValue));

				if (itTranslation != null)
					texts.Add(new Translation(id, @"it", itTranslation.TextValue));

				if (ruTranslation != null)
					texts.Add(new Translation(id, @"ru", ruTranslation.TextValue));

				if (zhTranslation != null)
					texts.Add(new Translation(id, @"zh", zhTranslation.TextValue));
			}

			_allReplacedTexts = texts;
		}

		private void LoadTextIds()
		{
			_textIds = new List<string>
			{
				@"Settings.AutoUpdate.Disclaimer"
			};
		}

		private void OnExportCommandExecute()
		{
			// Cancelling the dialog changes nothing, and any exception during export is shown in a
			// message box.
			System.Windows.Forms.FileDialog dialog = _dialogService.CreateSaveFileDialog(@"csv", @"CSV-File");

			if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				return;

			try
			{
				Export(dialog.FileName);
			}
			catch (Exception exception)
			{
				_dialogService.ShowMessageBox(this, exception.Message, "CSV-Export-Error", MessageBoxButton.OK, MessageBoxImage.Hand);
			}
		}

		private void OnImportCommandExecute()
		{
			System.Windows.Forms.FileDialog dialog = _dialogService.CreateOpenFileDialog(@"csv", @"CSV-File");

			if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				return;

			try
			{
				// Row errors are collected and shown together after the file has loaded.
				List<string> errors = Import(dialog.FileName);
				if (errors.Any())
				{
					var sb = new StringBuilder();
					sb.AppendLine(_textProvider.GetText(TextIds.ImportError) + @":");
					sb.AppendLine();
					foreach (string error in errors)
					{
						sb.AppendLine(error);
					}

					_dialogService.ShowMessageBox(this, sb.ToString(), _textProvider.GetText(TextIds.ImportError),
						MessageBoxButton.OK, MessageBoxImage.Hand);
				}
			}
			catch (Exception exception)
			{
				_dialogService.ShowMessageBox(this, exception.Message, "CSV-Import-Error", MessageBoxButton.OK, MessageBoxImage.Hand);
			}
			// Runs whether the import succeeded or threw, reselecting the first language and text
			// so the view shows the current working copy.
			RefreshView();

		}

		private void RefreshBaseTexts()
		{
			// Each base text is the locale service's value for the id in the selected culture.
			string languageCode = GetLanguageCode(SelectedBaseLanguage);

			BaseTexts = _textIds.Select(
				textId =>
					new Translation(
						textId,
						languageCode,
						_localeTextService.GetText(textId, new CultureInfo(languageCode))
					)
				)
				.ToList();
		}

		private void RefreshTranslations()
		{
			if (SelectedBaseText == null)
			{
				Translations = new List<Translation>();
				return;
			}

			// This is a deferred query: SelectedBaseText is read each time the view enumerates it,
			// over the working copy that was current at this call.
			Translations = _allReplacedTexts.Where(text => text.TextId == SelectedBaseText.TextId);
		}

		private void RefreshView()
		{
			SelectedBaseLanguage = BaseLanguages.First();
			SelectedBaseText = BaseTexts.First();
		}

		public override void Save()
		{
			Edition.Texts.Clear();
			// Empty values are not stored, so a language left blank has no entry in the edition.
			Edition.Texts.UnionWith(_allReplacedTexts.Where(text => !string.IsNullOrEmpty(text.TextValue)));
		}

		/// <summary>
		/// The language-name ids serve both as BaseLanguages items and as GetLanguageCode keys; the
		/// last three are message text ids.
		/// </summary>
		private struct TextIds
		{
			public const string German = @"Editions.Texts.German";
			public const string English = @"Editions.Texts.English";
			public const string Spanish = @"Editions.Texts.Spanish";
			public const string French = @"Editions.Texts.French";
			public const string Italian = @"Editions.Texts.Italian";
			public const string Russian = @"Editions.Texts.Russian";
			public const string Chinese = @"Editions.Texts.Chinese";
			public const string ImportError = @"Editions.Texts.CSV.ImportError";
			public const string ColumnCountError = @"Editions.Texts.CSV.ColumnCountError";
			public const string TextIdNotFound = @"Editions.Texts.CSV.TextIdNotFound";
		}
	}
}
