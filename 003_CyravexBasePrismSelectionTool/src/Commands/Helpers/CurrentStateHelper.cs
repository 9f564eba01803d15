/*
 * Turns the state machine's current state into a CurrentState of application module and view.
 * Module states in the portal and in the project get the fixed views "Portal" and "Project". The
 * waiting-for-input state supplies its background module and view, and the dialog state its own
 * view. Any other state gives two empty strings.
 */
using Cyravex.Base.Prism.SelectionTool.Commands.Applications.ValueObjects;
using Cyravex.Base.SelectionTool.States;
using Cyravex.State;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Helpers
{
	public static class CurrentStateHelper
	{
		public static CurrentState GetCurrentStatePropertiesFromCurrentState(this IState currentState)
		{
			// The cast to ApplicationModuleSelectedState assumes these selected states derive from
			// it; the checks are tried in the order written.
			if (currentState is ModuleInPortalSelectedState)
			{
				return new CurrentState(((ApplicationModuleSelectedState) currentState).AppModule, "Portal");
			}

			if (currentState is ModuleInProjectSelectedState)
			{
				return new CurrentState(((ApplicationModuleSelectedState) currentState).AppModule, "Project");
			}

			if (currentState is ApplicationWaitingForInputState)
			{
				return new CurrentState(((ApplicationWaitingForInputState) currentState).BackgroundAppModule,
					((ApplicationWaitingForInputState) currentState).View);
			}

			if (currentState is ModuleInDialogSelectedState)
			{
				return new CurrentState(((ApplicationModuleSelectedState) currentState).AppModule,
					((ModuleInDialogSelectedState) currentState).View);
			}

			return new CurrentState(string.Empty, string.Empty);
		}
	}
}
