/*
 * Holds data for one article: its Mlfb, a multiplier, accessory Mlfbs and extra properties.
 * Because it is a struct, a default instance has Multiplier 0 and null collections.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects
{
    [DebuggerDisplay("Mlfb={Mlfb}, Multiplier={Multiplier}")]
    public struct ArticleMetaInfo
    {
        public IEnumerable<string> Accessories { get; set; }
        public string Mlfb { get; set; }
        public int Multiplier { get; set; }
        public Dictionary<string, object> Properties { get; set; }
    }
}
