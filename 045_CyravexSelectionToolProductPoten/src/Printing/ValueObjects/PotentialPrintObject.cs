/*
 * Holds one rack's print data: a label text plus a list of slot images, each pairing image bytes
 * with a slot name.
 */
using System.Collections.Generic;

namespace Cyravex.SelectionTool.Product.PotentialDistribution.Printing.ValueObjects
{
    public class PotentialPrintObject
    {
        public string IdentifiableText { get; set; }

        /// <summary>
        /// Starts as an empty list, so AddGraphic works without setup, and graphics keep the order
        /// in which they are added.
        /// </summary>
        public IList<PotentialObject> Graphics { get; set; } = new List<PotentialObject>();

        public void AddGraphic(byte[] graphicBytes, string slot)
        {
            Graphics.Add(new PotentialObject(graphicBytes, slot));
        }
    }

    public class PotentialObject
    {
        public PotentialObject(byte[] graphicByteArray, string slot)
        {
            GraphicByteArray = graphicByteArray;
            Slot = slot;
        }

        public byte[] GraphicByteArray { get; set; }

        public string Slot { get; set; }
    }
}
