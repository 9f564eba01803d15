/*
 * Holds a value with a unit plus editing bounds: Min 1, Max 9999 and StepSize 1. Value defaults to
 * 1 in Unit.Number and can only be set inside the assembly; Unit always reflects Value's unit. The
 * parameterless constructor keeps that default.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Cyravex.Annotations;
using Cyravex.Units;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects
{
	public class Multiplier : INotifyPropertyChanged
	{
		public double Max { get; set; } = 9999;
		public double Min { get; set; } = 1;
		public double StepSize { get; set; } = 1;
		public ValueWithUnit Value { get; internal set; } = ValueWithUnit.Create(1, Unit.Number);

        public Multiplier(ValueWithUnit value)
        {
            Value = value;
        }

        public Multiplier()
        {
            
        }

		public Unit Unit => Value.Unit;

		
		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
