/*
 * Enumerates option kinds, and each member's integer is set explicitly from 0 to 8 rather than
 * taken from declaration order.
 */
namespace Cyravex.Business.ProductDefinition.Model
{
    public enum OptionTypes
    {
        Boolean = 0,
        Text = 1,
        Number = 2,
        List = 3,
        Article = 4,
        Header = 5,
        Graphic = 6,
        Information = 7,
        PropertyValueList = 8
    }
}
