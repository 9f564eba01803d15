/*
 * Link element that joins partner sides A and B by reference strings and exposes read-only source
 * and target ids and types.
 */
namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract
{
    internal interface IInternalLink
    {
        string ID { get; set; }

        string Name { get; set; }

        string RefPartnerSideA { get; set; }

        string RefPartnerSideB { get; set; }

        string SourceId { get; }

        string SourceType { get; }

        string TargetId { get; }

        string TargetType { get; }
    }
}
