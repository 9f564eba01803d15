/*
 * Represents one article that is not plugged into the device: its text, a mini overview image, a
 * list of order numbers (Mlfb) and a set of context commands. The constructor stores the article,
 * builds the image and the number list through GenerateNewImage, and then creates the commands.
 * Each command forwards to ContextMenuHelper with ActionSource.UnplugArticle, so the copy, cut,
 * paste, remove, properties and support actions are carried out by whatever that helper
 * dispatches. As an IDataSender drag source, it packs the article into a device-sourced container
 * and notifies the core of an active drop target whenever Data is read.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core.ValueObjects;
using Cyravex.Windows;
using Cyravex.Windows.DragAndDrop;
using Microsoft.Practices.Prism.Commands;


namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator.Details
{
    public class UnpluggedArticleViewModel : SelectableViewModelBase, IDataSender
    {
        /// <summary>
        /// Starts as an empty list rather than null, so bindings see an empty list before
        /// GenerateNewImage runs; Dispose later sets it to null.
        /// </summary>
        private IEnumerable<string> _articles = new List<string>();

        #region Constructors

        /// <summary>
        /// Article is assigned first because GenerateNewImage returns immediately on a null
        /// Article, which would leave the image and the list empty.
        /// </summary>
        public UnpluggedArticleViewModel(ConfiguratorCore core, Article article)
            : base(core)
        {
            Article = article;

            GenerateNewImage();
            RegistCommands();
        }

        #endregion


        #region Properties

        internal Article Article { get; private set; }
        /// <summary>
        /// Looked up on every read for the current culture, which is why RefreshByCultureChanged
        /// only needs to raise PropertyChanged for this property.
        /// </summary>
        public string ArticleText
        {
            get
            {
                if (null != Article)
                    return ServiceHelper.ProductService.GetArticleText(Article.Mlfb, ServiceHelper.CultureService.CurrentCulture);

                return string.Empty;
            }
        }
        public IEnumerable<string> Articles
        {
            get { return _articles; }
            private set
            {
                _articles = value;
                RaisePropertyChanged(() => Articles);
            }
        }

        public DelegateCommand CopyCommand { get; private set; }
        public DelegateCommand CutCommand { get; private set; }
        public IGraphicPresenterArea GraphicPresenter { get; set; }
        /// <summary>
        /// Recomputed through ContextMenuHelper on every read; RefreshCommand raises
        /// PropertyChanged for it so that bindings read it again.
        /// </summary>
        public bool IsSupportPossible
        {
            get
            {
                return ContextMenuHelper.RaiseCanExecuteContextAction(ContextMenuAction.OpenOnlineSupport,
                                                                      ActionSource.UnplugArticle);
            }
        }

        public DelegateCommand<string> OnlineSupportCommand { get; private set; }
        public DelegateCommand PasteCommand { get; private set; }
        public DelegateCommand RemoveCommand { get; private set; }
        public DelegateCommand ShowPropertiesCommand { get; private set; }

        /// <summary>
        /// Reports whether Data has an article to send; it becomes false after Dispose clears
        /// Article.
        /// </summary>
        public bool HasData
        {
            get { return null != Article; }
        }

        public object Data
        {
            get
            {
                // Each read builds a new container and raises the core's activated-drop-target
                // notification, so every read of Data triggers that notification again.
                var container = new DragAndDropContainer(DragAndDropSource.Device)
                {
                    ExistingArticles = new List<Article> {Article}
                };
                Core.RaiseActivatedDropTargetAsync(container);

                return container;
            }
        }
        #endregion


        #region Methods

        /// <summary>
        /// Disposes the presenter this instance holds and then clears Article; afterwards HasData
        /// is false and Articles is null.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (null != GraphicPresenter) GraphicPresenter.Dispose();
            GraphicPresenter = null;
            Article = null;

            Articles = null;
        }

        public void GenerateNewImage()
        {
            if (null == Article)
                return;

            // The presenter is created only on the first call; later calls reuse it, rebuild only
            // the number list and refresh the presenter.
            if (null == GraphicPresenter)
            {
                var metaInfo = new GraphicMetaInfos(
                    ServiceHelper.SolutionGraph,
                    ServiceHelper.ProductService,
                    ServiceHelper.Logger,
                    ImageTypes.MiniOverView);

                GraphicPresenter = Cyravex.Base.Prism.SelectionTool.BaseModules.Image.GraphicPresenterFactory.GetGraphicPresenter(Article, metaInfo);
            }


            // The article's own Mlfb comes first, followed by the Mlfbs from ArticleHelper,
            // skipping null items and empty Mlfbs. For example, own Mlfb A with helper results of
            // null, an item with an empty Mlfb and an item with X gives [A, X]. Duplicates are not
            // removed.
            var articles = new List<string> { Article.Mlfb};
            var sourceArticles = ArticleHelper.GetArticles<Article>(ServiceHelper.SolutionGraph, Article).ToList();
            articles.AddRange(sourceArticles.Where(item => null != item && !string.IsNullOrEmpty(item.Mlfb)).Select(item => item.Mlfb).ToList());
            Articles = articles;

            // Runs after the list update, so the presenter is redrawn on every call, whether it
            // was just created or reused.
            GraphicPresenter.RefreshPresenter();
        }

        private void OnCopyCommandExecute()
        {
            if (null == Article)
                return;

            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.Copy, ActionSource.UnplugArticle);
        }

        private void OnCutCommandExecute()
        {
            if (null == Article)
                return;

            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.Cut, ActionSource.UnplugArticle);
        }

        /// <summary>
        /// The mlfb argument is passed through unchanged; CanExecute checks only that it is
        /// non-empty, so the Article check here covers the case after Dispose.
        /// </summary>
        private void OnOnlineSupportCommandExecute(string mlfb)
        {
            if (null == Article)
                return;

            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.OpenOnlineSupport, ActionSource.UnplugArticle,
                                                        mlfb);
        }

        /// <summary>
        /// Paste and show-properties enablement is decided by ContextMenuHelper, whereas cut, copy
        /// and remove depend only on whether Article is set.
        /// </summary>
        private bool OnPasteCommandCanExecute()
        {
            return ContextMenuHelper.RaiseCanExecuteContextAction(ContextMenuAction.Paste, ActionSource.UnplugArticle);
        }

        private void OnPasteCommandExecute()
        {
            if (null == Article)
                return;

            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.Paste, ActionSource.UnplugArticle);
        }

        private void OnRemoveCommandExecute()
        {
            if (null == Article)
                return;

            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.Remove, ActionSource.UnplugArticle);
        }

        private bool OnShowPropertiesCommandCanExecute()
        {
            return ContextMenuHelper.RaiseCanExecuteContextAction(ContextMenuAction.ShowProperties,
                                                                  ActionSource.UnplugArticle, Article);
        }

        private void OnShowPropertiesCommandExecute()
        {
            if (null == Article)
                return;

            ContextMenuHelper.RaiseExecuteContextAction(ContextMenuAction.ShowProperties, ActionSource.UnplugArticle,
                                                        Article);
        }

        public void RefreshByCultureChanged()
        {
            RaisePropertyChanged(() => ArticleText);
        }

        /// <summary>
        /// Raises CanExecuteChanged on each command that exists, because paste, show-properties and
        /// IsSupportPossible depend on ContextMenuHelper state held outside this object.
        /// </summary>
        internal override void RefreshCommand()
        {
            base.RefreshCommand();

            if (null != CopyCommand) CopyCommand.RaiseCanExecuteChanged();
            if (null != CutCommand) CutCommand.RaiseCanExecuteChanged();
            if (null != PasteCommand) PasteCommand.RaiseCanExecuteChanged();
            if (null != RemoveCommand) RemoveCommand.RaiseCanExecuteChanged();
            if (null != ShowPropertiesCommand) ShowPropertiesCommand.RaiseCanExecuteChanged();
            if (null != OnlineSupportCommand) OnlineSupportCommand.RaiseCanExecuteChanged();

            RaisePropertyChanged(() => IsSupportPossible);
        }

        /// <summary>
        /// Called from the constructor after the base commands are created. Cut, copy and remove
        /// are enabled exactly when Article is set, and online support is enabled per argument.
        /// </summary>
        internal sealed override void RegistCommands()
        {
            base.RegistCommands();

            CutCommand = new DelegateCommand(OnCutCommandExecute, () => (null != Article));
            CopyCommand = new DelegateCommand(OnCopyCommandExecute, () => (null != Article));
            PasteCommand = new DelegateCommand(OnPasteCommandExecute, OnPasteCommandCanExecute);
            RemoveCommand = new DelegateCommand(OnRemoveCommandExecute, () => (null != Article));
            ShowPropertiesCommand = new DelegateCommand(OnShowPropertiesCommandExecute, OnShowPropertiesCommandCanExecute);
            OnlineSupportCommand = new DelegateCommand<string>(OnOnlineSupportCommandExecute, mlfb => !string.IsNullOrEmpty(mlfb));
        }

        /// <summary>
        /// Only clears the command properties; RefreshCommand then skips them through its null
        /// checks.
        /// </summary>
        internal override void UnregistCommands()
        {
            base.UnregistCommands();

            CutCommand = null;
            CopyCommand = null;
            PasteCommand = null;
            RemoveCommand = null;
            ShowPropertiesCommand = null;
            OnlineSupportCommand = null;
        }
        #endregion
    }
}
