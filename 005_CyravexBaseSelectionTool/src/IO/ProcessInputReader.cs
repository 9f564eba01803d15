using System.ComponentModel;
using System.IO;

namespace Cyravex.Base.SelectionTool.IO
{
    /// <summary>
    /// Reads the output of the proxy process line by line and announces each line as
    /// "OutputTextChanged".
    /// </summary>
    public class ProcessInputReader : INotifyPropertyChanged
    {
        private readonly TextReader _reader;

        public ProcessInputReader(TextReader reader)
        {
            _reader = reader;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The line read last.
        /// </summary>
        public string OutputText { get; private set; }

        /// <summary>
        /// Reads until the output ends.
        /// </summary>
        public void Read()
        {
            string line;
            while ((line = _reader.ReadLine()) != null)
            {
                OutputText = line;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OutputTextChanged"));
            }
        }
    }
}
