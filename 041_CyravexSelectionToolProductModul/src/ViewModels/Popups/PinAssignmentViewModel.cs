using Microsoft.Practices.Prism.Commands;
using Cyravex.Base.Printing;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Printing.ValueObjects;
using Cyravex.Units;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Module = Cyravex.Business.SelectionTool.Model.Module;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups
{
    /// <summary>
    /// Popup that splits the module numbers it is refreshed with into those with pin assignment
    /// data, listed in PinAssignmentTables, and those without, listed in the two undefined lists.
    /// </summary>
    public class PinAssignmentViewModel : BasePopupViewModel
    {
        bool _createPinAssignmentRunning;
        /// <summary>
        /// Each tuple holds the module number, the paired accessory number and the pin assignment
        /// table built for that pair.
        /// </summary>
        IEnumerable<Tuple<string, string, DataTable>> _pinAssignmentTables;
        /// <summary>
        /// Both undefined lists are cleared when Refresh starts a new lookup.
        /// </summary>
        IList<string> _undefinedMlfbs = new List<string>();
        IList<string> _undefinedMlfbsByEmptyAccessorieSelection = new List<string>();

        public PinAssignmentViewModel(ConfiguratorCore core) : base(core, PopupTypes.PinAssignment)
        {
            // Commands (vom ViewModel zur View)
            // Allgemein
            PdfExportCommand = new DelegateCommand(OnPdfExportExecute);
        }

        #region Properties (öffentliche)

        //Funktionalität 

        /// <summary>
        /// Gets or sets a value indicating whether this instance is creating Pin Assignment data.
        /// </summary>
        public bool CreatePinAssignmentRunning
        {
            get { return _createPinAssignmentRunning; }
            set
            {
                _createPinAssignmentRunning = value;
                RaisePropertyChanged(() => CreatePinAssignmentRunning);
            }
        }

        #region Daten

        #endregion

        #region Commands

        /// <summary>
        /// Gets or sets the PDF export command.
        /// </summary>
        public DelegateCommand PdfExportCommand { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the pin assignment tables, containing the mlfb and the pin-assignment data.
        /// </summary>
        public IEnumerable<Tuple<string, string, DataTable>> PinAssignmentTables
        {
            get { return _pinAssignmentTables; }
            set
            {
                _pinAssignmentTables = value;
                RaisePropertyChanged(() => PinAssignmentTables);
            }
        }

        /// <summary>
        /// Gets and sets the not defined mlfbs.
        /// </summary>
        public IList<string> UndefinedMlfbs
        {
            get { return _undefinedMlfbs; }
            set
            {
                _undefinedMlfbs = value;
                RaisePropertyChanged(() => UndefinedMlfbs);
            }
        }

        /// <summary>
        /// Gets and sets the not defined mlfbs because of an empty accessory selection.
        /// </summary>
        public IList<string> UndefinedMlfbsByEmptyAccessorieSelection
        {
            get { return _undefinedMlfbsByEmptyAccessorieSelection; }
            set
            {
                _undefinedMlfbsByEmptyAccessorieSelection = value;
                RaisePropertyChanged(() => UndefinedMlfbsByEmptyAccessorieSelection);
            }
        }
        #endregion

        #endregion

        #region Methods (nicht öffentliche)

        PinAssignmentObject CreatePrintData()
        {
            var title = ServiceHelper.LocaleText.GetText("PinAssignment");
            // The tables are projected lazily, so article texts are looked up when the print
            // manager enumerates the items, not when this method returns.
            return new PinAssignmentObject(_pinAssignmentTables.Select(pinAssignment =>
                {
                    return new PinAssignmentPrintObject(pinAssignment.Item1, pinAssignment.Item2, pinAssignment.Item3)
                    {
                        ArticleText = ServiceHelper.ProductService.GetArticleText(pinAssignment.Item1, ServiceHelper.LocaleText.CurrentCulture),
                        AccessoryText = ServiceHelper.ProductService.GetArticleText(pinAssignment.Item2, ServiceHelper.LocaleText.CurrentCulture)
                    };
                }))
            { IdentifiableText = title };
        }

        /// <summary>
        /// Definies the pin assignment.
        /// </summary>
        /// <param name="mlfbs">The mlfbs.</param>
        void DefinePinAssignmentsAsync(string[] mlfbs)
        {
            // An empty or null array leaves CreatePinAssignmentRunning false and the tables
            // unchanged.
            if (mlfbs == null || !mlfbs.Any())
            {
                return;
            }
            CreatePinAssignmentRunning = true;
            UndefinedMlfbs.Clear();
            UndefinedMlfbsByEmptyAccessorieSelection.Clear();
            foreach (var module in mlfbs)
            {
                // A module counts as defined only if its AdditionalInfo values contain the pin
                // assignment marker; every other module is listed as undefined and skipped from
                // the background lookup.
                if (!ServiceHelper.ProductService.GetArticlePropertyValues(module, "AdditionalInfo").Contains(ValueWithUnit.Create("AdditionalInfo_PinAssignment", Unit.String, null)))
                    UndefinedMlfbs.Add(module);
            }

            // Except is deferred and reads UndefinedMlfbs when the background task enumerates it,
            // so modules that FilterMlfbAccessoryRelation adds to that list later in the same run
            // are not removed again.
            var definedPinAssignments = mlfbs.Except(UndefinedMlfbs);
            // FilterMlfbAccessoryRelation runs on the worker thread and adds to both undefined
            // lists there; the continuation on Core.CurrentScheduler raises their change
            // notifications afterwards, since adding to a List raises none.
            Task.Factory.StartNew(() => PinAssignmentHelper.DefinePinAssignments(definedPinAssignments, FilterMlfbAccessoryRelation)).ContinueWith(taskResult =>
            {
                // A failed lookup or a null result ends the loading state and keeps the tables.
                if (taskResult.IsFaulted || taskResult.Result == null)
                {
                    CreatePinAssignmentRunning = false;
                    return;
                }

                PinAssignmentTables = taskResult.Result;
                RaisePropertyChanged(() => UndefinedMlfbs);
                RaisePropertyChanged(() => UndefinedMlfbsByEmptyAccessorieSelection);

                CreatePinAssignmentRunning = false;
            }, Core.CurrentScheduler);
        }

        public override void Dispose()
        {
            base.Dispose();
            PinAssignmentTables = null;
            UndefinedMlfbs = null;
            UndefinedMlfbsByEmptyAccessorieSelection = null;
        }

        /// <summary>
        /// Filters the mlfbs, searches for accessory and mlfb pairs.
        /// </summary>
        /// <param name="mlfbs">The mlfbs.</param>
        /// <returns></returns>
        IEnumerable<Tuple<string, string>> FilterMlfbAccessoryRelation(IEnumerable<string> mlfbs)
        {
            // Each module first gets a pair from the saved slots; only when none qualifies are the
            // current accessory choices checked. A module that ends up in neither undefined list
            // and gets no pair has no output at all.
            if (mlfbs == null)
            {
                return new List<Tuple<string, string>>();
            }

            var mlfbAccessoryPairs = new List<Tuple<string, string>>();
            //Prüfen ob eine aktive Modulselektion vorliegt
            foreach (var module in mlfbs)
            {
                var currentModuleHasActiveSelection = false;

                //Aktuelle Konfiguration wurde bereits gespeichert (deshalb Selektions-Zustand prüfen)
                foreach (var slot in Core.SelectedSlots)
                {
                    //Alle Module und Zubehör des aktuellen Slots (active und incative)
                    var articlesOnSlot = SlotHelper.GetArticles(ServiceHelper.SolutionGraph, slot).ToList();
                    if (!articlesOnSlot.Any()) continue;

                    //Aktives Modul holen
                    var moduleOnSlot = articlesOnSlot.FirstOrDefault(item => item as Module != null);
                    // Only the first Module on the slot is compared, so a slot counts for this
                    // module only when that first module has the same number.
                    if (moduleOnSlot == null || moduleOnSlot.Mlfb != module) continue;

                    //Aktives Zubehör holen (Zubehör welches einen PinAssignment Text liefert, ist gültig) 
                    var accessoryOnSlot = articlesOnSlot.OfType<Accessory>().FirstOrDefault(acc => ServiceHelper.ProductService.GetArticlePinAssignment(acc.Mlfb).Any());
                    if (accessoryOnSlot == null) continue;

                    //Modul-Zubehör-Relation ist gültig
                    mlfbAccessoryPairs.Add(new Tuple<string, string>(module, accessoryOnSlot.Mlfb));
                    currentModuleHasActiveSelection = true;
                }

                if (currentModuleHasActiveSelection)
                {
                    continue;
                }

                //Aktuelle Konfiguration wurde NOCH NICHT gespeichert (deshalb Auswahl-Zustand prüfen)
                var accessoryTypeId = ServiceHelper.AccessoryTypeService.GetAccessoriesTypes(new[] { module }).FirstOrDefault();
                if (string.IsNullOrEmpty(accessoryTypeId))
                {
                    // A module with no accessory type can never get a pair and is reported as
                    // undefined.
                    UndefinedMlfbs.Add(module);
                    continue;
                }

                //Existiert gerade eine Auswahl? (Auswahl kann existieren, muss aber nicht)
                var selectedAccessoryTypeItem = ServiceHelper.AccessoryTypeService.GetExistingAccessoryChoice(accessoryTypeId);
                if (selectedAccessoryTypeItem == null)
                {
                    // Modules that have an accessory type but no choice with pin assignment data
                    // go to the second list, which asks the user to select an accessory.
                    UndefinedMlfbsByEmptyAccessorieSelection.Add(module);
                    continue;
                }
                //Eine Auswahl existiert. Gibt es dort ein zugelassenes PinAssignment?
                var mlfb = selectedAccessoryTypeItem.AccessoryMlfbs.FirstOrDefault(acc => ServiceHelper.ProductService.GetArticlePinAssignment(acc).Any());
                if (string.IsNullOrEmpty(mlfb))
                {
                    UndefinedMlfbsByEmptyAccessorieSelection.Add(module);
                    continue;
                }

                //Auswahl ist gültig
                mlfbAccessoryPairs.Add(new Tuple<string, string>(module, mlfb));

            }
            return mlfbAccessoryPairs;
        }

        private void OnPdfExportExecute()
        {
            try
            {
                FileDialog saveFile = ServiceHelper.DialogService.CreateSaveFileDialog("pdf", "");
                saveFile.ShowDialog();

                // A cancelled dialog leaves FileName empty and ends the export without printing.
                if (string.IsNullOrEmpty(saveFile.FileName))
                {
                    return;
                }

                string filename = saveFile.FileName;

                PrintOptions printSetting = new PrintOptions
                {
                    TargetPath = filename,
                    TargetFormat = PrintFormats.Pdf,
                };

                string templatePath = ConfigurationHelper.DataFolderPath + @"Printing\Templates\PinAssignmentTemplate.mrt";

                PrintData printData = new PrintData(CreatePrintData(), "PinAssignmentData", templatePath);

                ServiceHelper.PrintingService.Manager.Print(printSetting, printData);
            }
            catch (Exception e)
            {
                ServiceHelper.Logger.Error(e, this);
            }
        }
        #endregion

        #region Methods (public)

        /// <summary>
        /// Refershes the view model.
        /// </summary>
        /// <param name="additionalInfos">The additional infos.</param>
        public override void Refresh(object additionalInfos)
        {
            base.Refresh(additionalInfos);
            // Only a string array starts the lookup; any other info just refreshes the base.
            var mlfbs = additionalInfos as string[];
            if (mlfbs == null)
            {
                return;
            }
            DefinePinAssignmentsAsync(mlfbs);
        }
        #endregion
    }
}
