/*
 * Describes a rule that matches article order numbers by a regular-expression string, with a
 * description, mapping type, sort order and loose-article flag. An optional number of openers is
 * paired with a separate Specified flag. All properties are persisted and assigned through
 * SetPropertyValue. ToString joins the description and the pattern.
 */
namespace Cyravex.Business.ProductDefinition.Model.Article
{
    using System;
    using System.Diagnostics;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using Cyravex.Business.ProductDefinition.Model.BaseObjects;
    
    [DebuggerDisplay("Description={Description}, ArticleMappingType={ArticleMappingType}, MlfbRegex={MlfbRegex}, SortOrder={SortOrder}")]
    [Serializable]
    #pragma warning disable
    public class ArticleMapping : InputElement 
    {
        public ArticleMapping(String name, String typeName, Boolean initializeId)
            : base(name, typeName, initializeId)
        {
        }

        protected ArticleMapping(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Does not chain to a base constructor with arguments, so the parameterless InputElement
        /// constructor runs. Description is an inherited property set here afterwards.
        /// </summary>
        public ArticleMapping(String description, String mlfbRegex, Int32 sortOrder, ArticleMappingType articleMappingType)
        {
            this.Description        = description;
            this.MlfbRegex          = mlfbRegex;
            this.ArticleMappingType = articleMappingType;
            this.SortOrder          = sortOrder;
        }

        /// <summary>
        /// Runs the four-argument constructor first, then sets the count and marks it specified.
        /// Passing 0 therefore yields NumberOfOpeners 0 with Specified true, while the shorter
        /// constructor leaves 0 with Specified false.
        /// </summary>
        public ArticleMapping(String description, String mlfbRegex, Int32 sortOrder, ArticleMappingType articleMappingType, int numberOfOpeners)
            : this(description, mlfbRegex, sortOrder, articleMappingType)
        {
            this.NumberOfOpeners            = numberOfOpeners;
            this.NumberOfOpenersSpecified   = true;
        }

        #region Properties

        #region ArticleMappingType

        [Persistent]
        public ArticleMappingType ArticleMappingType
        {
            get { return this._articleMappingType; }
            set { this.SetPropertyValue(() => this.ArticleMappingType, value, ref this._articleMappingType); }
        } private ArticleMappingType _articleMappingType;

        #endregion ArticleMappingType

        #region IsLooseArticle

        /// <summary>
        /// Not set by any constructor, so it starts as false.
        /// </summary>
        [Persistent]
        public Boolean IsLooseArticle
        {
            get { return this._isLooseArticle; }
            set { this.SetPropertyValue(() => this.IsLooseArticle, value, ref this._isLooseArticle); }
        } private Boolean _isLooseArticle;

        #endregion IsLooseArticle

        #region MlfbRegex

        /// <summary>
        /// Kept as plain text; nothing here compiles or validates the pattern.
        /// </summary>
        [Persistent]
        public String MlfbRegex
        {
            get { return this._mlfbRegex; }
            set { this.SetPropertyValue(() => this.MlfbRegex, value, ref this._mlfbRegex); }
        } private String _mlfbRegex;

        #endregion MlfbRegex

        #region NumberOfOpeners

        [Persistent]
        public Int32 NumberOfOpeners
        {
            get { return this._numberOfOpeners; }
            set { this.SetPropertyValue(() => this.NumberOfOpeners, value, ref this._numberOfOpeners); }
        } private Int32 _numberOfOpeners;

        #endregion NumberOfOpeners

        #region NumberOfOpenersSpecified

        /// <summary>
        /// Independent of NumberOfOpeners. Assigning NumberOfOpeners through the property does not
        /// flip this flag; only the five-argument constructor sets both.
        /// </summary>
        [Persistent]
        public Boolean NumberOfOpenersSpecified
        {
            get { return this._numberOfOpenersSpecified; }
            set { this.SetPropertyValue(() => this.NumberOfOpenersSpecified, value, ref this._numberOfOpenersSpecified); }
        } private Boolean _numberOfOpenersSpecified;

        #endregion NumberOfOpenersSpecified

        #region SortOrder

        [Persistent]
        public Int32 SortOrder
        {
            get { return this._sortOrder; }
            set { this.SetPropertyValue(() => this.SortOrder, value, ref this._sortOrder); }
        } private Int32 _sortOrder;

        #endregion SortOrder

        #endregion Properties

        #region Methods

        #region ToString

        /// <summary>
        /// For example, Description "Main" with MlfbRegex "^A.*" gives "Main: ^A.*". String.Format
        /// renders null parts as empty text.
        /// </summary>
        public override String ToString()
        {
            return String.Format("{0}: {1}", this.Description, this.MlfbRegex);
        }

        #endregion ToString

        #endregion Methods
    }
}
