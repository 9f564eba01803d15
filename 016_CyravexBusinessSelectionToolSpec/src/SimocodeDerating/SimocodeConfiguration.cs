/*
 * Holds one row of a derating CSV as strings, one property per known column. After
 * SimocodeDeratingHelper splits a multi-value cell, NotSupported holds a single entry.
 */
namespace Cyravex.Business.SelectionTool.Specific.SimocodeDerating
{
    public class SimocodeConfiguration
    {
        public string Am { get; set; }

        public string Dcm { get; set; }

        public string Dm { get; set; }

        public string Dmf { get; set; }

        public string Em { get; set; }

        public string Im { get; set; }

        public string Ium { get; set; }

        public string Ium2 { get; set; }

        public string NotSupported { get; set; }

        public string Op { get; set; }

        public string Opd { get; set; }

        public string Tm { get; set; }
    }
}
