using System.ComponentModel;

namespace Cyravex.Windows.Controls.NumericUpDown {
    /// <summary>
    /// Range of values of a <see cref="FlexibleNumericUpDown"/> with its own step size and decimal
    /// place count. Every change is announced, so the control readjusts its value.
    /// </summary>
    public class InputRange : INotifyPropertyChanged {
        private int _decimalPlaces;
        private double _max;
        private double _min;
        private double _stepSize;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Decimal places of values inside this range.
        /// </summary>
        public int DecimalPlaces {
            get { return _decimalPlaces; }
            set { _decimalPlaces = value; OnPropertyChanged("DecimalPlaces"); }
        }

        /// <summary>
        /// Upper bound, inclusive.
        /// </summary>
        public double Max {
            get { return _max; }
            set { _max = value; OnPropertyChanged("Max"); }
        }

        /// <summary>
        /// Lower bound, inclusive.
        /// </summary>
        public double Min {
            get { return _min; }
            set { _min = value; OnPropertyChanged("Min"); }
        }

        /// <summary>
        /// Step of the up and down buttons inside this range.
        /// </summary>
        public double StepSize {
            get { return _stepSize; }
            set { _stepSize = value; OnPropertyChanged("StepSize"); }
        }

        private void OnPropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
