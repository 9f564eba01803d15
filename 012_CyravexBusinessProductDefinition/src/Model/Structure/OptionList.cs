using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Cyravex.Business.ProductDefinition.Attributes;

namespace Cyravex.Business.ProductDefinition.Model.Structure
{
    /// <summary>
    ///     A option of a list type.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("OptionType={OptionType}, Value={Value}, Text={Text}")]
    public class OptionList : ListOptionBase
    {
        #region Fields

        /// <summary>
        /// Backing field for IsNumberList. It is false until the property is set.
        /// </summary>
        private bool _isNumberList;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="OptionList" /> class.
        /// </summary>
        /// <param name="name">The unique name of the option.</param>
        public OptionList(string name)
            : base(name)
        {
            // Every constructor calls Init last, so OptionType is List after construction of this
            // class.
            Init();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="OptionList" /> class.
        /// </summary>
        /// <param name="name">The unique name of the option.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="initializeId">if set to <c>true</c> [initialize identifier].</param>
        public OptionList(string name, string typeName, bool initializeId)
            : base(name, typeName, initializeId)
        {
            Init();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="OptionList" /> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected OptionList(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Init runs after the base deserialization constructor, so OptionType ends as List
            // whatever that constructor set.
            Init();
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is LIST_digit.
        /// </summary>
        /// <value><c>true</c> if this instance is LIST_digit; otherwise, <c>false</c>.</value>
        [Persistent]
        public bool IsNumberList
        {
            get { return _isNumberList; }
            set { SetPropertyValue(() => IsNumberList, value, ref _isNumberList); }
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Initializes this instance.
        /// </summary>
        private void Init()
        {
            OptionType = OptionTypes.List;
        }

        #endregion
    }
}
