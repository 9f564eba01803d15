/*
 * Article update command that stores a user selection on the device. After the articles are
 * updated, it writes UserSelections under UserSelectionsKey and then runs any Actions in sequence
 * order. A null or empty UserSelections makes CanExecuteInternal throw.
 */
using System;
using System.Collections.Generic;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class UpdateUserSelectionArticlesCommand : UpdateArticlesCommand
    {
        #region properties
        public IEnumerable<Action> Actions { get; set; }
        public string UserSelections { get; set; }
        public string UserSelectionsKey { get; set; }
        #endregion
        #region methods
        protected override bool CanExecuteInternal(object parameter)
        {
            if (string.IsNullOrEmpty(UserSelections))
            {
                throw new CommandException("UserSelections not set as command parameter");
            }
            return base.CanExecuteInternal(parameter);
        }

        protected override void OnArticlesUpdated()
        {
            Device.Properties[UserSelectionsKey] = UserSelections;
            // Actions may be null, in which case only the selection is stored.
            if (null != Actions)
            {
                foreach (Action action in Actions)
                {
                    action();
                }
            }
        }
        #endregion
    }
}
