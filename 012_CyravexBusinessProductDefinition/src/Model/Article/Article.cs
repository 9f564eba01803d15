/*
 * Models an article that keeps a persisted default order number (DefaultMlfb) and a current,
 * non-persisted Mlfb that can vary. Setting DefaultMlfb also overwrites Name and Mlfb, so the
 * default becomes the current value. ResetValue and ResetToUserOrDefault copy DefaultMlfb back
 * into Mlfb. Count is not held in a field: it lives as text in the inherited Properties key-value
 * store. The remaining properties are change-tracked through SetPropertyValue.
 */
namespace Cyravex.Business.ProductDefinition.Model.Article
{
    using System;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using Cyravex.Business.ProductDefinition.Attributes;
    using Cyravex.Business.ProductDefinition.Model.BaseObjects;
    using Cyravex.Collections.Generic;
    using Cyravex.ComponentModel;
    using System.Diagnostics;

    [DebuggerDisplay("Article, Mlfb={Mlfb}, Text={Text}, Count={Count}, Id={Id}, ArticleType={ArticleType}")]
    [Serializable]
    #pragma warning disable
    public class Article : DeliveryElement, Business.Model.IArticle, ISorting
    {
        /// <summary>
        /// Passes an empty name to the base. Mlfb, DefaultMlfb and Text stay null, so ToString
        /// returns null until they are set.
        /// </summary>
        public Article()
            : base(String.Empty)
        {
        }

        public Article(String typeName, Boolean initializeId)
            : base(String.Empty, typeName, initializeId)
        {
        }

        /// <summary>
        /// The DefaultMlfb assignment already sets Name and Mlfb to mlfb, so the following Mlfb
        /// assignment writes the same value again.
        /// </summary>
        public Article(String mlfb, String text, ArticleTypes articleType)
            : base(mlfb)
        {
            this.DefaultMlfb    = mlfb;
            this.Mlfb           = mlfb;
            this.Text           = text;
            this.ArticleType    = articleType;
        }

        protected Article(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region Properties

        #region Count

        [Variable]
        public Int32 Count
        {
            // The value is read back from the text entry "Count" in Properties and converted to
            // Int32, so Count has no backing field of its own.
            get { return Convert.ToInt32(this.Properties.GetKeyValue("Count")); }
            // Writes with the invariant culture, so setting 12 stores "12" regardless of the
            // thread's culture.
            set { this.Properties.SetKeyValue("Count", value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        }

        #endregion Count

        #region DefaultMlfb

        [Persistent]
        public String DefaultMlfb
        {
            get { return this._defaultMlfb; }
            set
            {
                // Stores the default first, then copies it into Name and Mlfb. Changing the
                // default therefore discards any current Mlfb variant.
                this.SetPropertyValue(() => this.DefaultMlfb, value, ref this._defaultMlfb);
                this.Name = value;
                this.Mlfb = value;
            }
        } private String _defaultMlfb;

        #endregion DefaultMlfb

        #region Mlfb

        /// <summary>
        /// Marked non-persistent and variable. It is the working value that ResetValue restores
        /// from DefaultMlfb.
        /// </summary>
        [Persistent(false)]
        [Variable]
        public String Mlfb
        {
            get { return this._mlfb; }
            set { this.SetPropertyValue(() => this.Mlfb, value, ref this._mlfb); }
        } private String _mlfb;

        #endregion Mlfb

        #region Text

        [Persistent]
        public String Text
        {
            get { return this._text; }
            set { this.SetPropertyValue(() => this.Text, value, ref this._text); }
        } private String _text;

        #endregion Text

        #region Sorting

        [Persistent]
        public Int32 Sorting
        {
            get { return this._sorting; }
            set { this.SetPropertyValue(() => this.Sorting, value, ref this._sorting); }
        } private Int32 _sorting;

        #endregion Sorting

        /// <summary>
        /// Plain auto-property without Persistent or change tracking, unlike the surrounding
        /// properties.
        /// </summary>
        public Int32 ProposedOrderQuantity { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Delegates to ResetValue, so the only effect is resetting Mlfb to DefaultMlfb. Count and
        /// other values are untouched.
        /// </summary>
        public void ResetToUserOrDefault()
        {
            this.ResetValue();
        }

        #region ResetValue

        public void ResetValue()
        {
            this.Mlfb = this.DefaultMlfb;
        }

        #endregion ResetValue

        #region ToString

        /// <summary>
        /// Returns the current Mlfb, not DefaultMlfb. After an Mlfb change the two can differ.
        /// </summary>
        public override String ToString()
        {
            return this.Mlfb;
        }

        #endregion ToString

        #endregion Methods

        #region Nested Types

        /// <summary>
        /// Holds only string constants naming property keys; it is never instantiated for data.
        /// </summary>
        public struct PropertiesKeys
        {
            public const String Delivery = "Delivery";
            public const String Description = "Description",
                                Id = "Id",
                                DefaultMlfb = "DefaultMlfb",
                                Mlfb = "Mlfb",
                                Name = "Name",
                                OldMlfb = "OldMlfb",
                                Text = "Text",
                                Type = "Type",
                                DefinedInProductFamily = "DefinedInProductFamily",
                                Selected               = "Selected",
                                TextId                 = "TextId",
                                ArticleType            = "ArticleType";
        }

        #region ArticleType

        /// <summary>
        /// Declared inside the Nested Types region, but it is an ordinary persisted instance
        /// property of Article.
        /// </summary>
        [Persistent]
        public ArticleTypes ArticleType
        {
            get { return this._articleType; }
            set { this.SetPropertyValue(() => this.ArticleType, value, ref this._articleType); }
        } private ArticleTypes _articleType;

        #endregion ArticleType

        #endregion Nested Types
    }
}
