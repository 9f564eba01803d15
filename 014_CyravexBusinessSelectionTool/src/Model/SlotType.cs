/*
 * A serializable identifiable that describes a slot by numeric id, name, position in its rack and
 * optional rack type. The name is stored in the inherited Name, and Clone rebuilds the object from
 * these values before copying the remaining properties via CopyPropertiesTo.
 */
using System;

namespace Cyravex.Business.SelectionTool.Model
{
    [Serializable]
    public class SlotType : Identifiable
    {
        public SlotType(int slotId, string slotName, int slotPositionInRack, string rackType = null)
        {
            SlotId = slotId;
            SlotName = slotName;
            SlotPositionInRack = slotPositionInRack;
            RackType = rackType;
        }

        #region properties

        public string RackType
        {
            get; set;
        }

        public int SlotId
        {
            get; set;
        }

        public string SlotName
        {
            get { return base.Name; }
            // Only the constructor sets the name.
            private set { base.Name = value; }
        }

        public int SlotPositionInRack
        {
            get; set;
        }

        #endregion

        #region methods

        public override object Clone()
        {
            var sT = new SlotType(SlotId, base.Name, SlotPositionInRack, RackType);
            this.CopyPropertiesTo(sT);
            return sT;
        }

        #endregion
    }
}
