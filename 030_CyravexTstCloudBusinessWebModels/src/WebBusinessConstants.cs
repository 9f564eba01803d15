/*
 * Nested constant structs that hold the type names of simple nodes. The WebOrder constants map to
 * values without the Web prefix.
 */
namespace Cyravex.TstCloud.Business.Web.Models
{
    public struct WebBusinessConstants
    {
        public struct SimpleNodeTypes
        {
            public const string SimpleNode = "SimpleNode";
            public const string WebOrderItem = "OrderItem";
            public const string WebOrderItemNode = "OrderItemNode";
            public const string WebOrderRoot = "OrderRoot";
        }
    }
}
