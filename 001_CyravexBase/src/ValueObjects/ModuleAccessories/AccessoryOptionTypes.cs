/*
 * String constants that name the kinds of accessory option. Each value is exactly its member's
 * name, so a type read as text can be compared directly with these.
 */
namespace Cyravex.Base.ValueObjects.ModuleAccessories
{
    public struct AccessoryOptionTypes
    {
        public const string Boolean = "Boolean";

        public const string Text = "Text";

        public const string Number = "Number";

        public const string List = "List";

        public const string Article = "Article";

        public const string Header = "Header";

        public const string Graphic = "Graphic";

        public const string Information = "Information";

    }
}
