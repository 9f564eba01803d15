/*
 * Runs the article selector screen around one shared ArticleSelectorModel. Refresh creates the
 * model if needed, attaches to change tracking with NotificationFilter, and picks the current
 * device: the meta infos device if set, otherwise the first selected object of the current
 * selection state. It then builds the information, summary and tree view models on that model and
 * decides whether to show the order list button. Change notifications whose aggregations start
 * with an Article refresh the summary and information areas. Reset tears the areas down, detaches
 * from change tracking and drops the model, so the next Refresh starts over.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.Transaction;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.Models;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.ValueObjects;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.IO;
using Cyravex.State;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleSelector.ViewModels
{
    public class ArticleSelectorViewModel : ModuleViewModelBase, IObserver, IArticleSelectorPresenter
    {
        #region Constants

        /// <summary>
        /// Passed to the base constructor as this module's name.
        /// </summary>
        public const string ApplikationModuleName = "ArticleSelector";

        #endregion

        #region Fields

        /// <summary>
        /// Set once in the constructor and never replaced. NavigationHeight, SummaryHeight and
        /// SummaryMinHeight read it without a null check; SeperatorHeight checks for null.
        /// </summary>
        private readonly ArticleSelectorMetaInfos _metaInfos;

        private ArticleInformationViewModel _articleInformationArea;

        /// <summary>
        /// Created lazily in Refresh and set to null in Reset. All three areas are built on this
        /// same instance.
        /// </summary>
        private ArticleSelectorModel _articleSelectorModel;

        private ArticleSummaryViewModel _articleSummaryArea;

        private ArticleTreeViewModel _articleTreeArea;

        private bool _showGoToOrderList;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Only stores the meta infos; the model and areas are not built until Refresh.
        /// </summary>
        public ArticleSelectorViewModel(ArticleSelectorMetaInfos metaInfos) : base(ApplikationModuleName)
        {
            _metaInfos = metaInfos;
        }

        #endregion

        #region Public and internal Properties
      
        public ArticleInformationViewModel ArticleInformationArea
        {
            get { return _articleInformationArea; }
            set
            {
                _articleInformationArea = value;
                RaisePropertyChanged(() => ArticleInformationArea);
            }
        }

        public ArticleSummaryViewModel ArticleSummaryArea
        {
            get { return _articleSummaryArea; }
            set
            {
                _articleSummaryArea = value;
                RaisePropertyChanged(() => ArticleSummaryArea);
            }
        }

        public ArticleTreeViewModel ArticleTreeArea
        {
            get { return _articleTreeArea; }
            set
            {
                _articleTreeArea = value;
                RaisePropertyChanged(() => ArticleTreeArea);
            }
        }

        /// <summary>
        /// DefineGoToOrderList assigns it only when the button is to be shown, so otherwise it
        /// keeps its earlier value, which starts as null.
        /// </summary>
        public DelegateCommand GoToOrderListCommand { get; set; }

        public string NavigationHeight
        {
            get { return _metaInfos.NavigationHeight; }
        }

        public double SeperatorHeight
        {
            get
            {
                // Returns 4 unless the summary is hidden; null meta infos count as not hidden. For
                // example, HideSummary true gives 0 and HideSummary false gives 4.
                return _metaInfos == null || !_metaInfos.HideSummary ? 4 : 0;
            }
        }

        public bool ShowGoToOrderList
        {
            get { return _showGoToOrderList; }
            set
            {
                _showGoToOrderList = value;
                RaisePropertyChanged(() => ShowGoToOrderList);
            }
        }


        public string SummaryHeight
        {
            get { return _metaInfos.SummaryHeight; }
        }

        public string SummaryMinHeight
        {
            get { return _metaInfos.SummaryMinHeight; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Callback registered through Attach in Refresh; arg is ignored. The collected articles
        /// only decide whether to refresh: one aggregation whose first element is an Article is
        /// enough to refresh the summary and information areas.
        /// </summary>
        public void ObserverSubjectUpdated(object sender, object arg)
        {
            var aggregations = sender as IEnumerable<IEnumerable<object>>;
            if (aggregations != null)
            {
                var matchingArticles = new List<Article>();
                foreach (IEnumerable<object> aggregation in aggregations)
                {
                    List<object> aggregate = aggregation.ToList();
                    if (aggregate[0] is Article)
                    {
                        var article = aggregate[0] as Article;
                        matchingArticles.Add(article);
                    }
                }

                if (matchingArticles.Any())
                {
                    InvestigateChangedObject();
                }
            }
        }

        /// <summary>
        /// Filter handed to the change-tracking manager. Keeps only aggregations whose first
        /// element is an Article, each kept as a materialized list. For example, [[article, x],
        /// [device]] gives [[article, x]]. Returns null, not an empty list, when nothing matches or
        /// the subject is not a sequence of sequences.
        /// </summary>
        public IEnumerable<IEnumerable<object>> NotificationFilter(object subject, object args)
        {
            var aggregations = subject as IEnumerable<IEnumerable<object>>;
            if (aggregations != null)
            {
                var matchingObjects = new List<IEnumerable<object>>();
                foreach (IEnumerable<object> aggregation in aggregations)
                {
                    List<object> aggregate = aggregation.ToList();
                    var article = aggregate[0] as Article;
                    if (null != article)
                    {
                        matchingObjects.Add(aggregate);
                    }
                }

                if (0 < matchingObjects.Count)
                {
                    return new List<IEnumerable<object>>(matchingObjects);
                }
            }

            return null;
        }

        public override void Refresh()
        {
            if (_articleSelectorModel == null)
            {
                _articleSelectorModel = new ArticleSelectorModel(_metaInfos);
            }
            // Runs on every Refresh, not only when the model is new; Reset's Detach is the
            // matching call.
            _articleSelectorModel.MetaInfos.ChangeTracking.Manager.Attach(this, NotificationFilter);

            IState currentState = _articleSelectorModel.MetaInfos.StateMachineClientBusiness.GetCurrentState();
            // Without a state, Refresh logs and stops before the device, areas and button are
            // handled, so ShowGoToOrderList keeps its previous value.
            if (currentState == null)
            {
                _articleSelectorModel.MetaInfos.Logger.Error(new ArticleSelectorPresenterException("current state is not deviceSelectedState."), this);
                return;
            }
            // A device set in the meta infos takes priority over the device found from the
            // selection state.
            if (null != _metaInfos.CurrentDevice)
            {
                _articleSelectorModel.CurrentDevice = _metaInfos.CurrentDevice;
            }
            else
            {
                Device device = GetDeviceFromState(currentState);
                _articleSelectorModel.CurrentDevice = device;
            }

            // Areas are only built once a device is known. If no device is found, areas from an
            // earlier Refresh stay in place.
            if (null != _articleSelectorModel.CurrentDevice)
            {
                CreateAreas();
            }

            DefineGoToOrderList();
        }

        /// <summary>
        /// Children are reset first because the summary area unsubscribes from the model's events,
        /// which needs the model to still exist. After that the model is detached and reset. The
        /// fields are cleared directly, so no property change is raised for them.
        /// </summary>
        public override void Reset()
        {
            if (_articleTreeArea != null)
            {
                _articleTreeArea.Reset();
            }
            _articleTreeArea = null;

            if (_articleSummaryArea != null)
            {
                _articleSummaryArea.Reset();
            }

            _articleSummaryArea = null;
            if (_articleInformationArea != null)
            {
                _articleInformationArea.Reset();
            }

            _articleInformationArea = null;
            if (_articleSelectorModel != null)
            {
                _articleSelectorModel.MetaInfos.ChangeTracking.Manager.Detach(this);
                _articleSelectorModel.Reset();
            }

            _articleSelectorModel = null;
        }      

        /// <summary>
        /// Each call replaces all three areas with new instances and raises a change for each. The
        /// replaced instances are not Reset here.
        /// </summary>
        private void CreateAreas()
        {
            if (_articleSelectorModel == null)
            {
                return;
            }

            ArticleInformationArea = new ArticleInformationViewModel(_articleSelectorModel);
            ArticleSummaryArea = new ArticleSummaryViewModel(_articleSelectorModel);
            ArticleTreeArea = new ArticleTreeViewModel(_articleSelectorModel);
        }

        private void DefineGoToOrderList()
        {
            // Cleared first, so every early return leaves the button hidden. It is shown only when
            // the model exists, the meta infos allow it, and the application is in
            // ModuleInPortalSelectedState.
            ShowGoToOrderList = false;
            if (_articleSelectorModel == null)
            {
                return;
            }

            if (!_metaInfos.ShowOrderListButton)
            {
                return;
            }

            // Reads the application state machine, not the business state machine that Refresh
            // uses.
            if (_articleSelectorModel.MetaInfos.StateMachineClientApplication.GetCurrentState() is ModuleInPortalSelectedState)
            {
                ShowGoToOrderList = true;

                // Rebuilt on each qualifying call and always executable; the property change lets
                // bindings pick up the new instance.
                GoToOrderListCommand = new DelegateCommand(OnGoToOrderListCommandExecute, () => true);
                RaisePropertyChanged(() => GoToOrderListCommand);
            }
        }

        /// <summary>
        /// Only a SelectionState yields a device, and only its first selected object is used. If
        /// that object is not a Device, the solution graph is asked for its Device parent.
        /// </summary>
        private Device GetDeviceFromState(IState state)
        {
            var selectionState = state as SelectionState;
            if (null == selectionState)
            {
                return null;
            }
            List<IIdentifiable<string>> devices = selectionState.SelectedObjects.ToList();
            if (!devices.Any())
            {
                return null;
            }
            IIdentifiable<string> device = devices.FirstOrDefault();
            if (device is Device)
            {
                return device as Device;
            }
            return _metaInfos.SolutionGraph.GetParent<Device>(device);
        }

        /// <summary>
        /// Only the summary and information areas are refreshed; the tree area is left as it is.
        /// </summary>
        private void InvestigateChangedObject()
        {
            if (ArticleSummaryArea != null)
            {
                ArticleSummaryArea.Refresh();
            }

            if (ArticleInformationArea != null)
            {
                ArticleInformationArea.Refresh();
            }
        }

        private void OnGoToOrderListCommandExecute()
        {
            // A new command instance is created and run with a null parameter each time the button
            // is used.
            new ShowOrderListCommand().Execute(null);
        }        
        #endregion     
    }
}
