/*
 * Defines an association that carries a current Count and a persisted DefaultCount for its target.
 * ResetToUserOrDefault recomputes Count from the Source node. It checks whether that source is a
 * user-selected OptionValue and whether the OptionValue belongs to an ArticleOption in single
 * selection mode. Both setters go through SetPropertyValue only while NotificationEnabled is true.
 */
namespace Cyravex.Business.ProductDefinition.Model.Associations
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
    using Cyravex.Business.ProductDefinition.Model.Structure;
    using Cyravex.Collections.Generic;
    using Cyravex.ComponentModel;
    
    [DebuggerDisplay("CountAssociation, Count={Count}, Source(Id={Source.Id}, Name={Source.Name}, Type={Source.Type}), Target(Id={Target.Id}, Name={Target.Name}, Type={Target.Type})")]
    [Serializable]
    #pragma warning disable
    public class CountAssociation : IdentifiableAssociation, ICount
    {
        public CountAssociation()
        {
        }

        public CountAssociation(String typeName, Boolean initializeId)
            : base(typeName, initializeId)
        {
        }

        protected CountAssociation(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region Properties

        #region DefaultCount

        /// <summary>
        /// Persisted default used whenever the source option value is not user-selected.
        /// </summary>
        [Persistent]
        public Int32 DefaultCount
        {
            get { return this._defaultCount; }
            set
            {
                if (NotificationEnabled)
                {
                    this.SetPropertyValue(() => this.DefaultCount, value, ref this._defaultCount);
                    return;
                }
                this._defaultCount = value;
            }
        } private Int32 _defaultCount;

        #endregion DefaultCount

        #endregion Properties

        #region Methods

        /// <summary>
        /// False when Source is not an OptionValue. Otherwise it looks at the sources of that
        /// value's edges and takes the first ArticleOption, returning false if none exists. The
        /// result is true only for Single selection mode.
        /// </summary>
        private Boolean IsPartOfSingleSelectionNoCountArticleList()
        {
            var optionValue = Source as OptionValue;
            if (null == optionValue)
            {
                return false;
            }
            var option = optionValue.Edges.Select(edge => edge.Source).OfType<ArticleOption>().FirstOrDefault();
            if (null == option)
            {
                return false;
            }
            return option.SelectionMode == SelectionModes.Single;
        }

        /// <summary>
        /// A Source that is not an OptionValue counts as not selected.
        /// </summary>
        private Boolean IsUserSelected()
        {
            var optionValue = Source as OptionValue;
            return null != optionValue && optionValue.UserSelected;
        }

        public void ResetToUserOrDefault()
        {
            // Evaluated before any branch, so both cases use the same selection state.
            var userSelected = this.IsUserSelected();
            if (this.IsPartOfSingleSelectionNoCountArticleList())
            {
                // In a single-selection list a selected value always counts as exactly 1, e.g.
                // Count 4 becomes 1.
                this.Count = userSelected ? 1 : this.DefaultCount;
                return;
            }
            // Otherwise a selected value keeps its count but never drops below 1: Count 0 becomes
            // 1, Count 4 stays 4. An unselected value falls back to DefaultCount.
            this.Count = userSelected ? Math.Max(1, this.Count) : this.DefaultCount;
        }
        
        #region Count

        /// <summary>
        /// Unlike DefaultCount it carries no Persistent attribute, so it acts as the working value
        /// that ResetToUserOrDefault rebuilds.
        /// </summary>
        public Int32 Count
        {
            get { return this._count; }
            set
            {
                if (NotificationEnabled)
                {
                    this.SetPropertyValue(() => this.Count, value, ref this._count);
                    return;
                }
                this._count = value;
            }
        } private Int32 _count;

        #endregion Count

        #endregion Methods
    }
}
