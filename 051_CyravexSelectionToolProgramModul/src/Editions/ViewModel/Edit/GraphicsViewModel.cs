/*
 * Lets the user view and replace the graphics of one edition. LoadAllGraphics pairs each
 * replaceable graphic with the edition's replacement, if there is one, and keeps the full set in
 * _allGraphics. RefreshGraphics filters that set into Graphics by the two visibility flags and
 * selects the first entry. The load and delete commands change only the selected graphic's
 * replacement path and mark the view model as changed. Save then rebuilds Edition.Graphics from
 * every changed graphic and copies each replacement file into the edition directory.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Program.Modules.Editions.ValueObject;
using Cyravex.Text;

namespace Cyravex.SelectionTool.Program.Modules.Editions.ViewModel.Edit
{
    internal sealed class GraphicsViewModel : EditionEditViewModelBase
    {

        #region Constructors

        public GraphicsViewModel(Edition edition) : base(edition)
        {
            // The commands must exist before Load runs, because Load sets SelectedGraphic and that
            // setter calls RaiseCanExecuteChanged on both commands.
            LoadCommand = new DelegateCommand(OnLoadCommandExecute, OnLoadCommandCanExecute);
            DeleteCommand = new DelegateCommand(OnDeleteCommandExecute, OnDeleteCommandCanExecute);

            _isChanged = false;

            Load();
        }

        #endregion Constructors

        #region Fields

        /// <summary>
        /// Starts as an empty list because, during Load, the visibility setters call
        /// RefreshGraphics before LoadAllGraphics has filled this field. That refresh then filters
        /// an empty sequence instead of null.
        /// </summary>
        private IEnumerable<Graphic> _allGraphics = new List<Graphic>();
        private bool _areChangedGraphicsVisible;
        private bool _areOriginalGraphicsVisible;
        private IEnumerable<Graphic> _graphics;
        /// <summary>
        /// Set to true by the load and delete commands and cleared by Save. HasChanges reports this
        /// value, and Load does not reset it.
        /// </summary>
        private bool _isChanged;
        private Graphic _selectedGraphic;
        private ITextProvider<string> _textProvider;

        #endregion Fields

        #region Properties

        public bool AreChangedGraphicsVisible
        {
            get { return _areChangedGraphicsVisible; }
            set
            {
                // The fields start as false, so the first Load passes this guard and triggers a
                // refresh.
                if (value == _areChangedGraphicsVisible) {return; } 
                _areChangedGraphicsVisible = value;
                RaisePropertyChanged(() => AreChangedGraphicsVisible);

                // Each toggle rebuilds the filtered list and moves the selection back to its first
                // entry.
                RefreshGraphics();
            }
        }

        public bool AreOriginalGraphicsVisible
        {
            get { return _areOriginalGraphicsVisible; }
            set
            {
                if (value == _areOriginalGraphicsVisible) {return; }
                _areOriginalGraphicsVisible = value;
                RaisePropertyChanged(() => AreOriginalGraphicsVisible);

                RefreshGraphics();
            }
        }

        public DelegateCommand DeleteCommand { get; }

        public IEnumerable<Graphic> Graphics
        {
            get { return _graphics; }
            set
            {
                // For lists this compares references, and RefreshGraphics always builds a new
                // list, so every refresh raises PropertyChanged.
                if (Equals(value, _graphics)) {return; }
                _graphics = value;
                RaisePropertyChanged(() => Graphics);
            }
        }

        public DelegateCommand LoadCommand { get; }

        public Graphic SelectedGraphic
        {
            get { return _selectedGraphic; }
            set
            {
                if (Equals(value, _selectedGraphic)) {return; } 
                _selectedGraphic = value;
                RaisePropertyChanged(() => SelectedGraphic);

                // Both commands' can-execute results depend on the selection, so they are queried
                // again whenever it changes.
                LoadCommand.RaiseCanExecuteChanged();
                DeleteCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Resolved from the service locator on first access and cached after that.
        /// </summary>
        public ITextProvider<string> TextProvider
            => _textProvider ?? (_textProvider = ServiceLocator.Current.GetInstance<ITextProvider<string>>());

        public override string ViewTextId => GraphicsTextId;
        private const string DialogFilterGraphics = "Dialog.Filter.Graphics";

        #endregion Properties

        #region Methods

        /// <summary>
        /// Builds the target file name from NameId with its dots removed plus the extension of the
        /// current replacement file. For example, NameId "Logo.Main" with replacement
        /// "C:\pics\new.png" gives "LogoMain.png".
        /// </summary>
        private static string GetGraphicFileName(Graphic graphic)
        {
            string fileName = graphic.NameId.Replace(".", "");
            string extension = new System.IO.FileInfo(graphic.ChangedGraphicFullPath).Extension;
            return fileName + extension;
        }

        public override bool HasChanges()
        {
            return _isChanged;
        }

        public override void Load()
        {
            // Setting both flags to true means every graphic is listed after loading.
            AreOriginalGraphicsVisible = true;
            AreChangedGraphicsVisible = true;

            LoadAllGraphics();
            RefreshGraphics();
        }

        private void LoadAllGraphics()
        {
            List<Graphic> allGraphics = new List<Graphic>();
            // Item1 is the graphic's text id, and Item2 is passed to the helper that builds the
            // original file's path.
            foreach (Tuple<string, string> replaceableGraphic in EditionConstants.ReplaceableGraphics)
            {
                string textId = replaceableGraphic.Item1;
                string orgFilePath = EditionHelper.GetOriginalGraphicFullPath(replaceableGraphic.Item2);
                // Only the first replacement with a matching text id is used. With no match, the
                // changed path stays null.
                ReplaceGraphic replaceGraphic =
                    Edition.Graphics.FirstOrDefault(g => g.GraphicTextId == replaceableGraphic.Item1);
                string changedFilePath = replaceGraphic != null
                                       ? EditionHelper.GetChangedGraphicFullPath(Edition.Name, replaceGraphic.ChangedGraphicFileName)
                                       : null;
                Graphic graphic = new Graphic(textId, orgFilePath, changedFilePath);
                allGraphics.Add(graphic);
            }
            _allGraphics = allGraphics;
        }

        /// <summary>
        /// Deleting is only offered when the selected graphic has a replacement to remove.
        /// </summary>
        private bool OnDeleteCommandCanExecute()
        {
            return SelectedGraphic != null && SelectedGraphic.IsChanged;
        }

        private void OnDeleteCommandExecute()
        {
            // Clearing the path drops the replacement. DeleteCommand is queried again because its
            // can-execute reads IsChanged on the selection.
            SelectedGraphic.ChangedGraphicFullPath = null;
            DeleteCommand.RaiseCanExecuteChanged();
            _isChanged = true;
        }

        private bool OnLoadCommandCanExecute()
        {
            return SelectedGraphic != null;
        }

        private void OnLoadCommandExecute()
        {
            IDialogService dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
            // The filter text is looked up through the text id in DialogFilterGraphics.
            FileDialog dialog = dialogService.CreateOpenFileDialog(string.Empty, string.Empty);
            dialog.Filter = TextProvider.GetText(DialogFilterGraphics);
            DialogResult dialogResult = dialog.ShowDialog();
            // A cancelled dialog or a file that no longer exists leaves the graphic and _isChanged
            // untouched.
            if (dialogResult != DialogResult.OK)
                return;
            if (!File.Exists(dialog.FileName))
                return;
            SelectedGraphic.ChangedGraphicFullPath = dialog.FileName;
            DeleteCommand.RaiseCanExecuteChanged();
            _isChanged = true;
        }

        private void RefreshGraphics()
        {
            // A graphic passes when it is unchanged and originals are shown, or changed and
            // changed graphics are shown. With originals hidden and changed shown, only replaced
            // graphics remain. With both flags false, the list is empty.
            Graphics = _allGraphics.Where(graphic => AreOriginalGraphicsVisible && !graphic.IsChanged || AreChangedGraphicsVisible && graphic.IsChanged).ToList();
            // An empty list makes the selection null, which disables both commands.
            SelectedGraphic = Graphics.FirstOrDefault();
        }

        public override void Save()
        {
            // The list is rebuilt from scratch, so replacements removed with the delete command
            // disappear from the edition.
            Edition.Graphics.Clear();
            string editionDirPath = EditionHelper.GetEditionDirectoryPath(Edition.Name);
            foreach (Graphic graphic in _allGraphics)
            {
                if (!graphic.IsChanged) { continue; } 
                string fileName = GetGraphicFileName(graphic);
                string newFilePath = Path.Combine(editionDirPath, fileName);
                Edition.Graphics.Add(new ReplaceGraphic(graphic.NameId, fileName));
                // The copy is skipped when the replacement already sits at its target path, for
                // example after an earlier save. Otherwise the copy overwrites any existing file
                // of that name.
                if (graphic.ChangedGraphicFullPath != newFilePath)
                {
                    System.IO.File.Copy(graphic.ChangedGraphicFullPath, newFilePath, true);
                }
            }
            // After saving, HasChanges reports false until the next load or delete.
            _isChanged = false;
        }

        #endregion Methods
    }
}
