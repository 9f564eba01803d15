/*
 * Describes a rectangular area of a device image that belongs to one rack slot: the slot's
 * position and id plus the area's X, Y, Width and Height, serialized under lowercase keys.
 */
using System.Runtime.Serialization;
namespace Cyravex.TstCloud.Business.Web.Models.DeviceConfig
{
    [DataContract]
    public class WebSubImageArea
    {
        [DataMember(Name = "slotPositionInRack")]
		public int SlotPositionInRack { get; set; }

        [DataMember(Name = "slotId")]
        public string SlotId { get; set; }

        [DataMember(Name = "x")]
		public double X { get; set; }

        [DataMember(Name = "y")]
		public double Y { get; set; }

        [DataMember(Name = "width")]
		public double Width { get; set; }

        [DataMember(Name = "height")]
		public double Height { set; get; }
    }
}
