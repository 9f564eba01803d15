/*
 * Rule fact holding a list of option groups and one selected group. Every method rejects a null
 * argument, and only a group already in the list can be selected.
 */
using System;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Rule.Fact;

namespace Cyravex.Business.SelectionTool.Migration.Facts
{
    public class OptionGroupsFact : IFact
    {
        #region Fields
        private readonly List<OptionGroup> _optionGroups;
        #endregion

        #region Constructors
        public OptionGroupsFact()
        {
            _optionGroups = new List<OptionGroup>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns the list itself, not a copy.
        /// </summary>
        public IEnumerable<OptionGroup> OptionGroups => _optionGroups;
        public OptionGroup SelectedOptionGroup { get; private set; }
        #endregion

        #region Methods
        public void AddOptionGroup(OptionGroup optionGroup)
        {
            if (optionGroup == null)
            {
                throw new ArgumentNullException(nameof(optionGroup));
            }
            _optionGroups.Add(optionGroup);
        }

        /// <summary>
        /// Removing an absent group does nothing, and SelectedOptionGroup is left unchanged even
        /// when it is the removed group.
        /// </summary>
        public void RemoveOptionGroup(OptionGroup optionGroup)
        {
            if (optionGroup == null)
            {
                throw new ArgumentNullException(nameof(optionGroup));
            }
            _optionGroups.Remove(optionGroup);
        }

        public void SelectOptionGroup(OptionGroup optionGroup)
        {
            if (optionGroup == null)
            {
                throw new ArgumentNullException(nameof(optionGroup));
            }
            // Contains compares using OptionGroup's Equals; a group that was never added throws
            // ArgumentException.
            if (!_optionGroups.Contains(optionGroup))
            {
                throw new ArgumentException("OptionGroup not in list of option groups");
            }
            SelectedOptionGroup = optionGroup;
        }
        #endregion
    }
}
