/*
 * Extends the state machine client contract with accessors for the selected device, project and
 * slot.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.State;

namespace Cyravex.Business.SelectionTool.Services {
	public interface IStateMachineClientBusiness : IStateMachineClient {
		Device GetSelectedDevice();

		Project GetSelectedProject();

		Slot GetSelectedSlot();
	}
}
