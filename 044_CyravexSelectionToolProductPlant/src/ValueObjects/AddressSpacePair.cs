/*
 * Holds an input and an output address size, each a ValueWithUnit; both are set once in the
 * constructor and can change only inside the class through private setters.
 */
using System.Diagnostics.CodeAnalysis;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects
{
	/// <summary>
	/// Defines a value object that allows input and output address sizes to be set.
	/// </summary>
	[SuppressMessage("ReSharper", "PossiblyMistakenUseOfParamsMethod")]
	internal class AddressSpacePair
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AddressSpacePair" /> class.
		/// </summary>
		/// <param name="input">Input address size.</param>
		/// <param name="output">Output address size.</param>
		public AddressSpacePair(ValueWithUnit input, ValueWithUnit output)
		{
			// The arguments are stored as passed, with no validation and no check that both use
			// the same unit.
			Output = output;
			Input = input;
		}

		/// <summary>
		/// Gets the amount of input address size. 
		/// </summary>
		public ValueWithUnit Input { get; private set; }

		/// <summary>
		/// Gets the amount of output address size.
		/// </summary>
		public ValueWithUnit Output { get; private set; }
	}
}
