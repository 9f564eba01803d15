/*
 * Base for actions that react to changed configurator options. Subclasses name their triggers,
 * implement Execute over the model graph and decide which value ids are preferred. The shared
 * helpers first settle an optional string's selected value against the new list of allowed ids,
 * then store that list, and they replace the value lists only when their contents actually differ.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Core
{
    public abstract class TriggeredActionBase : ITriggeredAction
    {
        public abstract IEnumerable<string> Triggers { get; }

        public abstract void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions);

        protected abstract bool IsPrefered(string id);

        /// <summary>
        /// The early return on an equal sequence keeps the option's list instance untouched when
        /// nothing changed. A held value missing from the new list is cleared before the list is
        /// swapped, so the option never keeps a value outside its allowed values.
        /// </summary>
        private static void SetAvailableValues(UserSelectionConfiguratorOptionalString stringOption, IEnumerable<string> availableValues)
        {
            // Reuses the argument when it is already a list, so the ids are enumerated only once
            // for both the comparison and the Contains check.
            var newAvailableValues = availableValues as IList<string> ?? availableValues.ToList();
            if (stringOption.AvailableValues.SequenceEqual(newAvailableValues)) return;

            if (stringOption.HasValue && !newAvailableValues.Contains(stringOption.Value))
            {
                stringOption.ClearValue();
            }

            stringOption.AvailableValues = new ScalarTypeList<string>(newAvailableValues);
        }

        /// <summary>
        /// Always ends with a value when any ids exist. For example, with ids [A, B, C], a current
        /// value D and only B preferred, Value becomes B; with nothing preferred it becomes A; with
        /// no ids it is cleared. A current value still in the list is kept.
        /// </summary>
        protected void SetAvailableValuesAndSelectValue(UserSelectionConfiguratorOptionalString stringOption, IEnumerable<string> availableValues)
        {
            var valueIds = availableValues.ToList();
            if (!stringOption.HasValue || !valueIds.Contains(stringOption.Value))
            {
                var preferedValueId = valueIds.FirstOrDefault(IsPrefered);

                if (preferedValueId != null)
                {
                    stringOption.Value = preferedValueId;
                }
                else
                {
                    if (valueIds.Any())
                        stringOption.Value = valueIds.First();
                    else
                        stringOption.ClearValue();
                }
            }

            // Runs after the selection step, so the value it sees is already in the list or
            // cleared, and its own clearing step does nothing.
            SetAvailableValues(stringOption, valueIds);
        }

        /// <summary>
        /// Like SetAvailableValuesAndSelectValue, but it falls back only to a preferred id. With
        /// ids [A, B, C], a current value D and nothing preferred, the value is cleared rather than
        /// set to A.
        /// </summary>
        protected void SetAvailableValuesAndTrySelectValue(UserSelectionConfiguratorOptionalString stringOption, IEnumerable<string> availableValues)
        {
            var valueIds = availableValues.ToList();
            if (!stringOption.HasValue || !valueIds.Contains(stringOption.Value))
            {
                var preferedValueId = valueIds.FirstOrDefault(IsPrefered);

                if (preferedValueId != null)
                {
                    stringOption.Value = preferedValueId;
                }
                else
                {
                    stringOption.ClearValue();
                }
            }

            SetAvailableValues(stringOption, valueIds);
        }

        /// <summary>
        /// Only replaces the conflicting values when their contents differ from the current list,
        /// as SetAvailableValues does for available values.
        /// </summary>
        protected void SetConflictingValues(UserSelectionConfiguratorOptionalString stringOption, IEnumerable<string> conflictingValues)
        {
            var newConflictingValues = conflictingValues as IList<string> ?? conflictingValues.ToList();
            if (stringOption.ConflictingValues.SequenceEqual(newConflictingValues)) return;

            stringOption.ConflictingValues = new ScalarTypeList<string>(newConflictingValues);
        }

        /// <summary>
        /// Defaults to false, so derived actions run on any change unless they override this.
        /// </summary>
        public virtual bool ExecuteOnlyOnUserChange => false;
    }
}
