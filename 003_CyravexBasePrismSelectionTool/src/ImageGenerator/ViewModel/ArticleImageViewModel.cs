/*
 * Holds one ArticleImageItemViewModel per rack slot, each built from that slot's mlfbs, and
 * rebuilds the whole set on request. RefreshRackImage is the single path that creates items. It
 * first disposes and clears the current ones through Reset, then adds one item per slot, giving
 * each either a fresh empty ImageXaml or a clone of the stored default image. The first
 * constructor only stores its services and builds nothing, so a refresh call must follow before
 * any items exist.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.ImageGenerator.Model;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Controls.Xaml;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.ImageGenerator.ViewModel
{
    /// <summary>
    /// ViewModel which can store multiple Images as Xaml files and provides
    /// methods to regenerate these images.
    /// </summary>
    public class ArticleImageViewModel : ViewModelBase
    {
        private IList<ArticleImageItemViewModel> _articleImageItemViewModels;
        private Identifiable _item;
        private ImageXaml _defaultImage;
        private IProductApplicationService _productApplicationService;
        private IProductService _productService;
        private ILocaleAppComponent _localAppComponent;

        public ArticleImageViewModel(Identifiable item,
                                     ImageXaml defaultImage,
                                     IProductService productService,
                                     IProductApplicationService productApplicationService,
                                     ILocaleAppComponent localAppComponent)
        {
            _item = item;
            _defaultImage = defaultImage;
            _productService = productService;
            _productApplicationService = productApplicationService;
            _localAppComponent = localAppComponent;
        }

        /// <summary>
        /// Treats the mlfbs as a single slot and hands them to the slot constructor.
        /// </summary>
        public ArticleImageViewModel(Identifiable item, IEnumerable<string> mlfbs)
            : this(item, new List<List<string>> { mlfbs.ToList() })
        {
            if (mlfbs == null)
                throw new ArticleImageException("Mlfbs are null.");
        }

        /// <summary>
        /// Builds one item per slot with the program's product service; _defaultImage is still null
        /// here, so every slot gets an empty default.
        /// </summary>
        public ArticleImageViewModel(Identifiable item, IEnumerable<IEnumerable<string>> slots)
        {
            _item = item;
            // The product service comes from the service locator, and the locale and product
            // application services stay unset with this constructor.
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
            if (slots == null)
                throw new ArticleImageException("Slots are null.");
            RefreshRackImage(slots);
        }

        public override void Dispose()
        {
            // Reset runs first so every item is disposed while the list is still reachable.
            Reset();

            _articleImageItemViewModels = null;
            _productService = null;
            _productApplicationService = null;
            _defaultImage = null;
            _item = null;
            _localAppComponent = null;
        }

        /// <summary>
        /// Read-only property for the image xamls to be displayed in the front-end.
        /// </summary>
        public IList<ArticleImageItemViewModel> ArticleImageItemViewModels
        {
            get
            {
                // Created lazily; after Dispose nulls the field, the next access makes a new empty
                // collection.
                if (_articleImageItemViewModels == null)
                    _articleImageItemViewModels = new System.Collections.ObjectModel.ObservableCollection<ArticleImageItemViewModel>();
                return _articleImageItemViewModels;
            }
        }

        /// <summary>
        /// Resets image and removes mlfbs
        /// </summary>
        public void RefreshSlotImage(IEnumerable<string> slotMlfbs, bool prefersJpeg = false)
        {
            // The single slot replaces the whole rack, so after this call there is exactly one
            // item.
            if(slotMlfbs == null)
                throw new ArticleImageException("Mlfbs are null.");
            RefreshRackImage(new List<IEnumerable<string>> { slotMlfbs }, prefersJpeg);
        }

        public void RefreshRackImage(IEnumerable<IEnumerable<string>> rackMlfbs, bool prefersJpeg = false)
        {
            if (rackMlfbs == null)
                throw new ArticleImageException("Rack mlfbs are null.");
            Reset();
            foreach (IEnumerable<string> slotMlfbs in rackMlfbs)
            {
                // Each item gets its own ImageXaml because item disposal resets the image it
                // holds; sharing _defaultImage would clear it for every later refresh.
                if (_defaultImage == null)
                    ArticleImageItemViewModels.Add(new ArticleImageItemViewModel(slotMlfbs, new ImageXaml(null, null), _productService, prefersJpeg));
                else
                    ArticleImageItemViewModels.Add(new ArticleImageItemViewModel(slotMlfbs, (ImageXaml)_defaultImage.Clone(), _productService, prefersJpeg));
            }
        }

        public override void Reset()
        {
            // Disposed items are then cleared from the list, so a following refresh starts from an
            // empty collection.
            foreach (var articleImageItemViewModel in ArticleImageItemViewModels)
            {
                articleImageItemViewModel.Dispose();
            }
            if (ArticleImageItemViewModels != null)
            {
                ArticleImageItemViewModels.Clear();
            }
        }
    }
}
