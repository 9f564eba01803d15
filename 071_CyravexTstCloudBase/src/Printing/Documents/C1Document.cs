using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Cyravex.Base.SelectionTool.Printing;

namespace Cyravex.TstCloud.Base.Printing.Documents
{
	/// <summary>
	/// The web print document: collects the print contents and writes them, one description and
	/// content per line, to the target file or stream of the print options. The web has no printer.
	/// </summary>
	public class C1Document : IPrintDocument
	{
		private readonly PrintOptions _printOptions;
		private readonly List<PrintContent> _contents = new List<PrintContent>();

		public C1Document(PrintOptions printOptions)
		{
			_printOptions = printOptions;
		}

		public void AddContent(PrintContent printContent)
		{
			PrintContentChanging?.Invoke(printContent.LocalizedPrintDescription);
			_contents.Add(printContent);
			PrintContentChanged?.Invoke(printContent.LocalizedPrintDescription);
		}

		private byte[] GetBytes()
		{
			var lines = _contents.Select(content => content.LocalizedPrintDescription + "\t" + content.Content);
			return Encoding.UTF8.GetBytes(string.Join(Environment.NewLine, lines));
		}

		public void ToFile()
		{
			File.WriteAllBytes(_printOptions.TargetPath, GetBytes());
		}

		public void ToPrinter()
		{
			throw new NotSupportedException("The web prints to a file or a stream only.");
		}

		public void ToStream()
		{
			var bytes = GetBytes();
			_printOptions.TargetStream.Write(bytes, 0, bytes.Length);
		}

		public event Action<string> PrintContentChanged;

		public event Action<string> PrintContentChanging;
	}
}
