/*
 * Holds string constants that name the properties an accessory option can carry. Code that reads
 * or writes those properties can share these keys instead of repeating literals. The struct has
 * only constants, so it is never used as a value.
 */
namespace Cyravex.Base.ValueObjects.ModuleAccessories
{
    public struct AccessoryOptionProperties
    {
        public const string Active = "Active";

        public const string AllowEmptyItem = "AllowEmptyItem";

        public const string BackgroundColor = "BackgroundColor";

        public const string Description = "Description";

        public const string GraphicContent = "GraphicContent";

        public const string GraphicPath = "GraphicPath";

        public const string Id = "Id";

        public const string InfoUrl = "InfoUrl";

        public const string IsHidden = "IsHidden";

        public const string Name = "Name";

        public const string Required = "Required";

        public const string Selected = "Selected";

        public const string SelectionMode = "SelectionMode";

        public const string ShowTechnicalCompare = "ShowTechnicalCompare";

        public const string Status = "Status";

        /// <summary>
        /// StatusIncomplete and StatusUndefined have lowercase values, unlike the capitalised names
        /// around them, so in a case-sensitive comparison they do not match keys spelled with a
        /// capital letter.
        /// </summary>
        public const string StatusIncomplete = "incomplete";

        public const string StatusUndefined = "undefined";

        public const string Text = "Text";

        public const string UrlText = "UrlText";

        public const string Value = "Value";

        public const string Visible = "Visible";

        public const string MinValue = "MinValue";

        public const string MaxValue = "MaxValue";

        public const string StepSize = "StepSize";

    }
}
