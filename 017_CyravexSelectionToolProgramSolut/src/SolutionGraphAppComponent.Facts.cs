using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.SelectionTool.Program.Solution
{
	using Network = Cyravex.Business.SelectionTool.Model.Network;
	using Solution = Cyravex.Business.SelectionTool.Model.Solution;

	public partial class SolutionGraphAppComponent
	{
		/// <summary>
		/// The facts the rules check for a changed object, as BusinessCommand.ExtendsFacts maps
		/// them: solutions, networks, projects, devices and article containers stand for
		/// themselves, an interface for its network and its device, anything else for the device
		/// it belongs to.
		/// </summary>
		private IEnumerable<IIdentifiable<string>> GetFacts(Identifiable identifiable)
		{
			if (identifiable is Solution || identifiable is Network.Network || identifiable is Project || identifiable is Device || identifiable is ArticleContainer)
			{
				return new IIdentifiable<string>[] { identifiable };
			}

			NetworkInterface networkInterface = identifiable as NetworkInterface;
			if (null != networkInterface)
			{
				return new IIdentifiable<string>[] { this._graph.GetNetwork(networkInterface), this._graph.GetDeviceForNetworkInterface(networkInterface) }.Where(fact => null != fact);
			}

			Device device = this._graph.GetParent<Device>(identifiable);
			return null == device ? Enumerable.Empty<IIdentifiable<string>>() : new IIdentifiable<string>[] { device };
		}

		/// <summary>
		/// An association stands for the device above its source, e.g. a slot for the device of
		/// its rack; none when there is no such device.
		/// </summary>
		private IEnumerable<IIdentifiable<string>> GetFacts(IdentifiableAssociation association)
		{
			Device device = this._graph.GetParent<Device>(association);
			return null == device ? Enumerable.Empty<IIdentifiable<string>>() : new IIdentifiable<string>[] { device };
		}

		/// <summary>
		/// The opened file's graph becomes the graph the program edits. As with a new file, the
		/// loading itself is no change and cannot be undone, and the business state machine starts
		/// for the solution.
		/// </summary>
		private void OnFileOpen(FileOpenTechMessage message)
		{
			if (message == null)
			{
				throw new ArgumentNullException("message");
			}

			if (null == message.SolutionGraph)
			{
				return;
			}

			this._changeTracking.Manager.StopNotify = true;
			this._graph.Update(message.SolutionGraph);
			this._changeTracking.Manager.StopNotify = false;
			this._changeTracking.Manager.HasSubjectChanged = false;
			this._undoRedoManager.Clear();

			if (null == this._graph.GetSolution())
			{
				throw new SolutionGraphAppComponentException("missing solution");
			}

			this._stateMachineClientBusiness.Process();
			this._messenger.Publish(new SolutionOpenedMessage(this));
			this.RaiseCanExecuteChanged();
		}
	}
}
