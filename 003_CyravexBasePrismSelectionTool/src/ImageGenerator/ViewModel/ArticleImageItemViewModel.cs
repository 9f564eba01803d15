/*
 * Builds, once in its constructor, the list of images for one slot's mlfbs. Each mlfb is looked up
 * in the product service and turned into an ImageXaml holding either loaded base XAML or an
 * article image path, with its customize properties attached. An empty mlfb list falls back to the
 * default image passed in, and lookups that give nothing are left out. Dispose resets every
 * ImageXaml in the list, including the default one if it was added; ArticleImageViewModel gives
 * each item its own clone or a new instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cyravex.Base.Prism.SelectionTool.ImageGenerator.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Windows.Controls.Xaml;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.ImageGenerator.ViewModel
{
    /// <summary>
    /// Model collecting all needed information to display <see cref="ImageXaml"/> for one product
    /// and is responsible for updating this information.
    /// </summary>
    public class ArticleImageItemViewModel : ViewModelBase
    {
        private ImageXaml _defaultImage;
        private IList<ImageXaml> _imageXamls;

        private IProductService _productService;

        public ArticleImageItemViewModel(IEnumerable<string> mlfbs, ImageXaml defaultImage, IProductService productService, bool prefersJpeg = false)
        {
            _defaultImage = defaultImage;
            _productService = productService;

            GenerateNewImageUris(mlfbs.ToList(), prefersJpeg);
        }

        /// <summary>
        /// Read-only property for the image xamls to be displayed in the front-end.
        /// </summary>
        public IList<ImageXaml> ImageXamls
        {
            get
            {
                // Created on first access, so the getter never returns null, even after Dispose
                // has dropped the collection.
                if (_imageXamls == null)
                    _imageXamls = new System.Collections.ObjectModel.ObservableCollection<ImageXaml>();
                return _imageXamls;
            }
        }

        private ImageXaml CreateXamlContent(string mlfb, bool prefersJpeg = false)
        {
            // A null or empty mlfb means no product: the default image is used only when it has
            // XAML content.
            if (String.IsNullOrEmpty(mlfb))
            {
                if (_defaultImage.XamlContent == null)
                    return null;
                return _defaultImage;
            }

            var properties = _productService.GetArticleImageProperties(mlfb, null, null);
            
            string articleImagePath = null;
            XElement baseXaml = null;
            bool containsBaseXaml = properties.ContainsKey("BaseXaml");
            bool containsArticleImagePath = properties.ContainsKey("ArticleImage");
            
            // The article image path wins when it exists and either JPEG is preferred or there is
            // no base XAML; otherwise base XAML is loaded. Example: with both keys present,
            // prefersJpeg false gives base XAML and prefersJpeg true gives the path. Exactly one
            // of the two values ends up set.
            if ((containsArticleImagePath && prefersJpeg) || (!containsBaseXaml && containsArticleImagePath))
            {
                articleImagePath = properties.GetKeyValue("ArticleImage");
            }
            else if (containsBaseXaml)
            {
                baseXaml = XElement.Load(properties.GetKeyValue("BaseXaml"));
            }
            else
            {
                return null;
            }
            return new ImageXaml(baseXaml, articleImagePath)
            {
                CustomizeProperties = ImageGeneratorHelper.GetXamlCustomizeProperties(mlfb, _productService)
            };
        }

        public override void Dispose()
        {
            foreach (ImageXaml imageXaml in ImageXamls)
            {
                imageXaml.Dispose();
            }
            ImageXamls.Clear();

            _defaultImage = null;
            _imageXamls = null;
            _productService = null;
        }

        private void GenerateNewImageUris(IList<string> mlfbs, bool prefersJpeg)
        {
            if (mlfbs == null)
                return;
            
            // An empty list still yields one entry, the default image, when it has content.
            if (mlfbs.Count == 0)
            {
                var xamlContent = CreateXamlContent(null);
                if (xamlContent != null)
                    ImageXamls.Add(xamlContent);
            }
            else
            {
                foreach (var mlfb in mlfbs)
                {
                    var xamlContent = CreateXamlContent(mlfb, prefersJpeg);
                    if (xamlContent != null)
                        ImageXamls.Add(xamlContent);
                }
            }
        }
    }
}
