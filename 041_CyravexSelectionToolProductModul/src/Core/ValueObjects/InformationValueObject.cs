using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Microsoft.Practices.Prism.Mvvm;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core.ValueObjects
{
    /// <summary>
    /// What the information area shows of one article: its text, price, image and accessories.
    /// Price and image arrive after the object is shown, so every change is notified.
    /// </summary>
    public class InformationValueObject : BindableBase, IDisposable
    {
        #region Fields

        private IEnumerable<InformationValueObject> _accessories;
        private object _articleImage;
        private string _articlePrize;
        private bool _isAccessoriesNeeded;
        private bool _isAccessoriesUndefined;
        private bool _isForeignProduct;
        private bool _needCertificate;

        #endregion

        #region Constructors

        public InformationValueObject(string articleMlfb, string articleText)
        {
            ArticleMlfb = articleMlfb;
            ArticleText = articleText;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The accessories of the article, one object per accessory MLFB.
        /// </summary>
        public IEnumerable<InformationValueObject> Accessories
        {
            get { return _accessories; }
            set
            {
                _accessories = value;
                OnPropertyChanged(() => Accessories);
            }
        }

        /// <summary>
        /// True when the accessories come from the selected slots instead of a saved choice.
        /// </summary>
        public bool AccessoriesDefineBySlot { get; set; }

        /// <summary>
        /// The image presenter of the article with its accessories.
        /// </summary>
        public object ArticleImage
        {
            get { return _articleImage; }
            set { _articleImage = value; }
        }

        public string ArticleMlfb { get; private set; }

        /// <summary>
        /// The price as displayed; empty until the commercial data has arrived.
        /// </summary>
        public string ArticlePrize
        {
            get { return _articlePrize; }
            set
            {
                _articlePrize = value;
                OnPropertyChanged(() => ArticlePrize);
            }
        }

        public string ArticleText { get; private set; }

        /// <summary>
        /// How often this accessory occurs for the article.
        /// </summary>
        public int IdentityAccessoryMlfbsCount { get; set; }

        public bool IsAccessoriesNeeded
        {
            get { return _isAccessoriesNeeded; }
            set
            {
                _isAccessoriesNeeded = value;
                OnPropertyChanged(() => IsAccessoriesNeeded);
            }
        }

        /// <summary>
        /// True while the accessories of the article still have to be chosen.
        /// </summary>
        public bool IsAccessoriesUndefined
        {
            get { return _isAccessoriesUndefined; }
            set
            {
                _isAccessoriesUndefined = value;
                OnPropertyChanged(() => IsAccessoriesUndefined);
            }
        }

        public bool IsForeignProduct
        {
            get { return _isForeignProduct; }
            set
            {
                _isForeignProduct = value;
                OnPropertyChanged(() => IsForeignProduct);
            }
        }

        public bool NeedCertificate
        {
            get { return _needCertificate; }
            set
            {
                _needCertificate = value;
                OnPropertyChanged(() => NeedCertificate);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Drops the image and the accessories (and theirs).
        /// </summary>
        public void Dispose()
        {
            _accessories?.ToList().ForEach(accessory => accessory.Dispose());
            _accessories = null;
            _articleImage = null;
        }

        /// <summary>
        /// The graphic id of the article with one sub id per accessory, so its image shows the
        /// article together with its accessories.
        /// </summary>
        public IdentifierComposite GetAllMlfbAsComposite()
        {
            return new IdentifierComposite(ArticleMlfb)
            {
                SubIds = (Accessories ?? Enumerable.Empty<InformationValueObject>())
                    .Select(accessory => new IdentifierComposite(accessory.ArticleMlfb))
                    .ToList()
            };
        }

        /// <summary>
        /// Tells the view that <see cref="ArticleImage"/> has changed.
        /// </summary>
        public void PublishArticleImageChanged()
        {
            OnPropertyChanged(() => ArticleImage);
        }

        #endregion
    }
}
