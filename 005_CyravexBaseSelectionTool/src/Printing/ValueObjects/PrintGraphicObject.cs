/*
 * Holds a graphic as a raw byte array for printing. The array reference is stored as given and can
 * be replaced.
 */
namespace Cyravex.Base.SelectionTool.Printing.ValueObjects
{
    public class PrintGraphicObject
    {
        public PrintGraphicObject(byte[] graphicByteArray)
        {
            GraphicByteArray = graphicByteArray;
        }

        public byte[] GraphicByteArray { get; set; }
    }
}
