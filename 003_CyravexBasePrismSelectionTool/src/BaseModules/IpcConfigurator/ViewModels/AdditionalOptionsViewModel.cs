/*
 * Builds a flat list of additional-option view models for the current IPC type and forwards their
 * article-count changes as one ArticleChanged event. For each value of the type's
 * "AdditionalIpcOption" article property, it gathers the device-type articles whose group names
 * contain that value. It wraps them under a hidden option list titled with the localized group
 * text and creates one option view model per article. The constructor builds everything once, and
 * Dispose detaches the handlers before clearing the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ValueObjects;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ViewModels
{
    /// <inheritdoc />
    /// <summary>
    ///     The view model for the additional options.
    /// </summary>
    public class AdditionalOptionsViewModel:ViewModelBase
    {
        #region member

        /// <summary>
        ///     The meta infos.
        /// </summary>
        private readonly IpcConfiguratorMetaInfos _metaInfos;

        /// <summary>
        ///     The options.
        /// </summary>
        private List<AdditionalOptionViewModel> _additionalOptions;

        /// <summary>
        ///     The expand ipc group status.
        /// </summary>
        private IDictionary<object, bool> _expandIpcGroupsStatus;

        #endregion

        #region constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="AdditionalOptionsViewModel" /> class.
        /// </summary>
        public AdditionalOptionsViewModel(IpcConfiguratorMetaInfos metaInfos)
        {
            _metaInfos = metaInfos;
            // _metaInfos must be assigned first, because DefineAdditionalOptions reads it
            // throughout.
            DefineAdditionalOptions();
        }

        #endregion

        #region public properties
        /// <summary>
        ///     Gets or sets the list of the options.
        /// </summary>
        public List<AdditionalOptionViewModel> AdditionalOptions
        {
            get { return _additionalOptions; }
            set
            {
                // Null becomes an empty list, so the getter never returns null. Dispose can
                // therefore assign null without later ForEach calls throwing.
                _additionalOptions = value ?? new List<AdditionalOptionViewModel>();
                RaisePropertyChanged(() => AdditionalOptions);
            }
        }

        /// <summary>
        ///     Gets the expanded ipc groups status.
        /// </summary>
        public IDictionary<object, bool> ExpandIpcGroupsStatus
        {
            // Created lazily on first read; nothing in this class fills it.
            get { return _expandIpcGroupsStatus ?? (_expandIpcGroupsStatus = new Dictionary<object, bool>()); }
        }

        #endregion

        #region static methods


        private static OptionList CreateOptionList(string groupDescription)
        {
            // The group description serves as both arguments, and the list starts hidden.
            var newOptionList = new OptionList(groupDescription, groupDescription, true)
            {
                Visible = false,
                DefaultVisible = false
            };

            return newOptionList;
        }

        #endregion

        #region private methods


        private IEnumerable<AdditionalOptionViewModel> CreateOptionValues(IEnumerable<string> articleWithGroup, OptionList newOptionList, string groupDescription)
        {
            foreach (var articleGroupElement in articleWithGroup)
            {
                // The article id is the option value; its display text comes from the product
                // service in the current culture.
                var optionListValue
                    = new OptionListValue(_metaInfos.ProductService.GetArticleText(articleGroupElement, _metaInfos.LocaleAppComponent.CurrentCulture), articleGroupElement, true, true);
                // All options of one group share the same OptionList instance and the same
                // ParentDescription.
                yield return new AdditionalOptionViewModel(_metaInfos, optionListValue, newOptionList) { ParentDescription = groupDescription };
            }
        }

        private void DefineAdditionalOptions()
        {

            var options = new List<ViewModelBase>();

            // Select and the iterator are lazy, so the product-service lookups actually run during
            // AddRange below. For example, two property values matching 3 and 2 articles yield 5
            // options. An article in both groups appears twice, once under each group.
            var succeding =
                _metaInfos
                    .ProductService.GetArticlePropertyValues(_metaInfos.IpcType, "AdditionalIpcOption").Select(
                           additionalOption =>
                           {
                               var articleWithGroup = GetArticlesForArticleGroup(additionalOption.AsString(null, false));
                               var groupDescription = _metaInfos.ProductService.GetText(additionalOption.AsString(null, false), _metaInfos.LocaleAppComponent.CurrentCulture);
                               var newOptionList = CreateOptionList(groupDescription);
                               return CreateOptionValues(articleWithGroup, newOptionList, groupDescription);
                           });

            foreach (var data in succeding)
            {
                options.AddRange(data);
            }

            // The cast holds because every element was produced by CreateOptionValues.
            AdditionalOptions = options.Cast<AdditionalOptionViewModel>().ToList();
            // Subscribes on the stored list, so Dispose unsubscribes exactly these instances.
            AdditionalOptions.ForEach(option => option.ArticleCountChanged += OnArticleCountChanged);
        }


        /// <summary>
        ///     Dispose the view model.
        /// </summary>
        public override void Dispose()
        {
            // Handlers are removed before the list is dropped so the options no longer reference
            // this view model.
            AdditionalOptions.ForEach(option => option.ArticleCountChanged -= OnArticleCountChanged);
            AdditionalOptions = null;
            base.Dispose();
        }

        /// <summary>
        ///     Gets the articles for article group.
        /// </summary>
        /// <param name="articleGroup">The article group.</param>
        private IEnumerable<string> GetArticlesForArticleGroup(string articleGroup)
        {
            // Intersecting with a one-element list acts as a membership test. Each additional
            // option rescans every article of the device type.
            return _metaInfos.ProductService.GetArticlesForDeviceType(_metaInfos.IpcType).Where(article => _metaInfos.ProductService.GetArticleGroupNames(article).Intersect(new List<string> { articleGroup }).Any());
        }

        
        #endregion

        #region Events

        /// <summary>
        ///     The article changed. This method should only be used for additional option. Do not use this method for a ipc option.
        /// </summary>
        /// <param name="changedArticle">The new changed article.</param>
        protected virtual void OnArticleChanged(AdditionalOptionViewModel changedArticle)
        {
            // Without subscribers the change is silently ignored.
            ArticleChanged?.Invoke(changedArticle);
        }

        /// <summary>
        /// Forwards to the virtual raiser so derived classes can intercept the notification.
        /// </summary>
        private void OnArticleCountChanged(AdditionalOptionViewModel changedArticle)
        {
            OnArticleChanged(changedArticle);
        }

        /// <summary>
        ///     Event for article changed.
        /// </summary>
        public event Action<AdditionalOptionViewModel> ArticleChanged;

        #endregion
    }
}
