/*
 * Pairs a module article number with the article numbers of its accessories. Three constructors
 * cover no accessory, at most one accessory, or a ready sequence, and each sets both properties
 * only once.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects
{
	/// <summary>
	/// Defines a value object with module information and its accessories.
	/// </summary>
	[SuppressMessage("ReSharper", "PossiblyMistakenUseOfParamsMethod")]
	internal class ModuleWithAccessories
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ModuleWithAccessories" /> class.
		/// </summary>
		/// <param name="moduleMlfb">Module Mlfb without accessories.</param>
		public ModuleWithAccessories(string moduleMlfb)
		{
			// An empty sequence rather than null, so AccessoryMlfbs can be enumerated without a
			// null check.
			AccessoryMlfbs = Enumerable.Empty<string>();
			ModuleMlfb = moduleMlfb;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ModuleWithAccessories" /> class.
		/// </summary>
		/// <param name="moduleMlfb">Module Mlfb.</param>
		/// <param name="accessoryMlfb">Module's accessory Mlfb.</param>
		public ModuleWithAccessories(string moduleMlfb, string accessoryMlfb)
		{
			// A null accessory yields an empty sequence instead of a sequence holding null; for
			// example ("A", null) gives zero accessories and ("A", "B") gives exactly one.
			AccessoryMlfbs = ((accessoryMlfb == null) ? (Enumerable.Empty<string>()) : Enumerable.Repeat(accessoryMlfb, 1));
			ModuleMlfb = moduleMlfb;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ModuleWithAccessories" /> class.
		/// </summary>
		/// <param name="moduleMlfb">Module Mlfb.</param>
		/// <param name="accessoryMlfbs">Module's accessory Mlfb list.</param>
		public ModuleWithAccessories(string moduleMlfb, IEnumerable<string> accessoryMlfbs)
		{
			// The sequence is stored as given, without copying or a null check, so a null argument
			// leaves AccessoryMlfbs null and a deferred LINQ query is evaluated again on each
			// enumeration.
			AccessoryMlfbs = accessoryMlfbs;
			ModuleMlfb = moduleMlfb;
		}

		/// <summary>
		/// Gets the module Mlfb.
		/// </summary>
		public string ModuleMlfb { get; private set; }

		/// <summary>
		/// Gets the collection of module's accessories Mlfb.
		/// </summary>
		public IEnumerable<string> AccessoryMlfbs { get; private set; }
	}
}
