/*
 * Declares the solution graph, a Cyravex.Graph.IGraph that holds a solution, its projects and
 * their devices. Below each device it holds racks, slots, modules and accessories, and each device
 * can also have order deltas. Create methods take the parent the new node belongs under. Plug
 * overloads attach children to a parent, some at an integer position, while UnPlug detaches nodes
 * and Remove deletes them. Get methods navigate down, as GetSlots and GetModules do, and up, as
 * GetRack and GetProject do. The graph also carries the INotifyObjectChanged and
 * ICloneableAndUpdateable contracts.
 */
using Cyravex.ComponentModel;
using Cyravex.Graph;
using System;
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Model
{
	public interface ISolutionGraph : IGraph, INotifyObjectChanged, ICloneableAndUpdateable
	{
		void Add(Solution solution);

		/// <summary>
		/// Because project is params, the solution can be added with zero, one or several projects
		/// in a single call.
		/// </summary>
		void Add(Solution solution, params Project[] project);

		void AddAccessory(Device device, Accessory accessory);

		void AddAccessory(Module module, Accessory accessory);

		void AddModule(Device device, Module module);

		void Clear();

		Accessory CreateAccessory(Device device, string mlfb);

		Accessory CreateAccessory(Module module, string mlfb);

		Device CreateDevice(Project project, string name, string deviceType);

		Module CreateModule(Device device, string mlfb);

		Module CreateModule(Slot slot, string mlfb);

		OrderDelta CreateOrderDelta(Device device, string mlfb);

		Project CreateProject(Solution solution, string name);

		Rack CreateRack(Device device, string mlfb);

		/// <summary>
		/// The four CreateSlot overloads differ only in whether a slot name, a position in the
		/// rack, or both are supplied.
		/// </summary>
		Slot CreateSlot(Rack rack);

		Slot CreateSlot(Rack rack, string name);

		Slot CreateSlot(Rack rack, int slotPositionInRack);

		Slot CreateSlot(Rack rack, string name, int slotPositionInRack);

		IEnumerable<Slot> CreateSlots(Rack rack, IEnumerable<string> slotNames);

		Solution CreateSolution(string name);

		ISolutionGraph CreateSubGraphFromOutgoingEdges(Identifiable identifiable);

		/// <summary>
		/// The ExistsIdentifiable overloads test for an instance, for a string-identified object,
		/// or for a predicate match.
		/// </summary>
		bool ExistsIdentifiable(Identifiable identifiable);

		bool ExistsIdentifiable(IIdentifiable<string> identifiable);

		bool ExistsIdentifiable(Func<Identifiable, bool> predicate);

		bool ExistsIdentifiableAssociation(IdentifiableAssociation association);

		IEnumerable<Accessory> GetAccessories(Device device);

		IEnumerable<Accessory> GetAccessories(Module module);

		IEnumerable<Accessory> GetAccessoriesIncludingOrderOnly(Module module);

		IEnumerable<Project> GetAllProjectsInGraph();

		IEnumerable<Article> GetArticles(Device device);

		IEnumerable<Article> GetArticlesIncludingOrderArticles(Device device);

		Device GetDevice(Identifiable identifiable);

		Device GetDevice(IdentifiableAssociation association);

		IEnumerable<Device> GetDevices(Project project);

		IEnumerable<Device> GetDevices();

		Module GetModule(Article article);

		Module GetModule(Slot slot);

		IEnumerable<Module> GetModules(Device device);

		IEnumerable<OrderDelta> GetOrderDeltas(Identifiable identifiable);

		IEnumerable<Device> GetPlantConfigurations();

		Slot GetPredecessorSlot(Slot slot);

		Project GetProject(Identifiable identifiable);

		Project GetProject(IdentifiableAssociation identifiable);

		IEnumerable<Project> GetProjects(Solution solution);

		Rack GetRack(Slot slot);

		IEnumerable<Rack> GetRacks(Device device);

		Slot GetSlot(Article article);

		/// <summary>
		/// Looks a slot up by the same integer position that CreateSlot and Plug(rack, slot,
		/// slotPositionInRack) take.
		/// </summary>
		Slot GetSlot(Rack rack, int slotPosition);

		IEnumerable<Slot> GetSlots(Rack rack);

		Solution GetSolution();

		bool HasModule(Slot slot);

		void Plug(Device device, params Article[] article);

		void Plug(Device device, Rack rack, int rackPositionInDevice);

		void Plug(Module module, params Accessory[] accessory);

		void Plug(Project project, params Device[] device);

		void Plug(Rack rack, Slot slot, int slotPositionInRack);

		void Plug(Slot slot, Article article);

		void Remove(INode node);

		/// <summary>
		/// The throwExceptions flag lets the caller decide whether a failing removal raises an
		/// exception.
		/// </summary>
		void Remove(INode node, bool throwExceptions);

		void Remove(IdentifiableAssociation association);

		void Remove(IEnumerable<Identifiable> identifiables);

		void RemoveAllDevices(Project project);

		void RemoveAllProjects(Solution solution);

		/// <summary>
		/// UnPlug detaches several identifiables in one call; called with no arguments, it receives
		/// an empty array.
		/// </summary>
		void UnPlug(params Identifiable[] identifiables);
	}
}
