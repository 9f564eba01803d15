/*
 * Article with accessories that also records its slot position in the rack; unlike the inherited
 * values, the slot position can be changed later.
 */
using System.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects
{
    public class IoLinkArticle : ArticleWithAccessories
    {
        public IoLinkArticle(string mlfb, IEnumerable<string> accessoryMlfbs, int slotPositionInRack)
            : base(mlfb, accessoryMlfbs)
        {
            SlotPositionInRack = slotPositionInRack;

        }
        public int SlotPositionInRack { get; set; }
    }
}
