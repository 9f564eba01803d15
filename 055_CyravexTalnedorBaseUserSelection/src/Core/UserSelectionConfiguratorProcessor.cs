/*
 * Runs the configurator's rule pipeline over a model graph. A pass walks the triggered actions in
 * the supplied order and gives each one the changed elements whose Name appears in its Triggers.
 * While the pass runs, elements modified by earlier actions join that set, so later actions can
 * react to them. After a user change, the article actions then gather (string, int) pairs from the
 * model while any model change raises an exception. The changed-element set and _model are reset
 * by every pass, so passes must not overlap.
 */
using System;
using Cyravex.Collections;
using Cyravex.ComponentModel;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Core
{
    internal class UserSelectionConfiguratorProcessor
    {
        /// <summary>
        /// Elements relevant to the current pass, seeded from the caller and grown by TrackChanges.
        /// The HashSet keeps each element once even when it changes repeatedly.
        /// </summary>
        private readonly ISet<UserSelectionConfiguratorBusinessObject> _changedElements = new HashSet<UserSelectionConfiguratorBusinessObject>();

        #region fields

        private readonly IEnumerable<IArticleAction> _articleActions;
        /// <summary>
        /// Iterated in the order given to the constructor. No sorting happens here, so execution
        /// order is the caller's order.
        /// </summary>
        private readonly IEnumerable<ITriggeredAction> _sortedTriggeredActions;
        /// <summary>
        /// Set by ExecuteInOrder and used by ExecuteArticleActions to attach its change guard.
        /// </summary>
        private IGraph _model;

        #endregion

        #region constructors

        public UserSelectionConfiguratorProcessor(IEnumerable<ITriggeredAction> triggeredActions,
            IEnumerable<IArticleAction> articleActions)
        {
            _sortedTriggeredActions = triggeredActions;
            _articleActions = articleActions;
        }

        #endregion

        #region methods

        //inital call only
        public void ExecuteAll(IGraph model)
        {
            // Treats every configurator business object as changed and passes false for the
            // user-change flag, so actions limited to user changes are skipped. No article actions
            // run here.
            ExecuteInOrder(model, model.Nodes.OfType<UserSelectionConfiguratorBusinessObject>(), false);
        }

        private IEnumerable<Tuple<string, int>> ExecuteArticleActions(IGraph model)
        {
            // While article actions run, any ObjectChanged event throws, which limits them to
            // reading the graph. The finally block detaches the guard even when an action throws.
            _model.ObjectChanged += ForbidChanges;
            try
            {
                // ToList forces the lazy SelectMany inside the try, so the actions really execute
                // while the guard is attached. A lazy query would run only after unsubscribing.
                IEnumerable<Tuple<string, int>> result =
                    _articleActions.SelectMany(action => action.GetArticles(model)).ToList();
                return result;
            }
            finally
            {
                _model.ObjectChanged -= ForbidChanges;
            }
        }

        private void ExecuteInOrder(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedElements,
            bool inResponseToUserChange)
        {
            _model = model;

            // Subscribing first lets TrackChanges add every business object an action modifies.
            // Example: action A with Triggers {"x"} changes element "y", so a later action B with
            // Triggers {"y"} fires in the same pass.
            _model.ObjectChanged += TrackChanges;
            _changedElements.Clear();
            _changedElements.UnionWith(changedElements);


            // Triggering elements are computed right before each action runs, so an action sees
            // only changes made by actions earlier in the sequence.
            foreach (
                ITriggeredAction triggeredAction in
                    _sortedTriggeredActions.Where(
                        sortedTriggeredAction =>
                            inResponseToUserChange || !sortedTriggeredAction.ExecuteOnlyOnUserChange))
            {
                // ToList snapshots the matches, because the action may add to _changedElements
                // through TrackChanges while it runs.
                List<UserSelectionConfiguratorBusinessObject> relevantElements =
                    GetTriggeringElements(triggeredAction).ToList();

                // Actions with no matching changed element are skipped entirely.
                if (relevantElements.Any())
                {
                    triggeredAction.Execute(_model, relevantElements);
                }
            }

            _model.ObjectChanged -= TrackChanges;
        }

        private static void ForbidChanges(object sender, ObjectChangedEventArgs e)
        {
            throw new UserSelectionConfiguratorException("IArticleActions are not allowed to modify the Model.");
        }

        public IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
        {
            return ExecuteArticleActions(model);
        }

        private IEnumerable<UserSelectionConfiguratorBusinessObject> GetTriggeringElements(
                ITriggeredAction triggeredAction)
        {
            // Matches by Name against the action's Triggers. An element whose name is not listed
            // never triggers that action.
            return
                _changedElements.Where(
                    changedElement => triggeredAction.Triggers.Contains(changedElement.Name));
        }

        public IEnumerable<Tuple<string, int>> ModelChanged(IGraph model,
            UserSelectionConfiguratorBusinessObject changedElement)
        {
            // Wraps the single element as a one-item sequence and delegates.
            return ModelChanged(model, changedElement.Yield());
        }

        public IEnumerable<Tuple<string, int>> ModelChanged(IGraph model,
            IEnumerable<UserSelectionConfiguratorBusinessObject> changedElements)
        {
            // User-change path: every triggered action is eligible, and the article list is then
            // computed from the updated model.
            ExecuteInOrder(model, changedElements, true);
            return ExecuteArticleActions(model);
        }

        private void TrackChanges(object sender, ObjectChangedEventArgs e)
        {
            // Only configurator business objects are tracked. Changes from other senders are
            // ignored.
            var changedElement = sender as UserSelectionConfiguratorBusinessObject;
            if (null != changedElement)
            {
                _changedElements.Add(changedElement);
            }
        }

        #endregion
    }
}
