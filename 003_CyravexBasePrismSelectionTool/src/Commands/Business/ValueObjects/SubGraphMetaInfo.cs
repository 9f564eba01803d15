/*
 * Links a target identifiable to a sub solution graph and the association between them; the
 * debugger display shows all three values.
 */
using System.Diagnostics;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects
{
    [DebuggerDisplay("Target={Target}, SubGraph={SubGraph}, TargetSubGraphAssociation={TargetSubGraphAssociation}")]
    public struct SubGraphMetaInfo
    {
        public ISolutionGraph SubGraph { get; set; }
        public Identifiable Target { get; set; }
        public IdentifiableAssociation TargetSubGraphAssociation { get; set; }
    }
}
