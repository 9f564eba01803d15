/*
 * Loads the four disclaimer texts from the text component in the constructor. They are read once,
 * at construction, and do not follow later text changes unless reassigned. Each Text property
 * holds the text of one fixed key.
 */
using Cyravex.Base.Text;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.SelectionTool.Printing.ValueObjects
{
    #region PDFInfo

    public class DisclaimerPrintObject
    {
        public DisclaimerPrintObject(ITextAppComponent textAppComponent)
        {
            Text1 = textAppComponent.GetText("PDF.EXP.DIS1");
            Text2 = textAppComponent.GetText("PDF.EXP.DIS2");
            Text3 = textAppComponent.GetText("PDF.EXP.DIS3");
            Text4 = textAppComponent.GetText("PDF.EXP.DIS4");
        }

        public string Text1 { get; set; }
        public string Text2 { get; set; }
        public string Text3 { get; set; }
        public string Text4 { get; set; }
    }

    #endregion
}
