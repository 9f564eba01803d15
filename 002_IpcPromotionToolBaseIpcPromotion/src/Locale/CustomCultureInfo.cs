/*
 * A culture that keeps the de-DE data of its base, such as number and date formats, but reports
 * one caller-given string as its name, display name, native name and two-letter language name, and
 * an empty three-letter name.
 */
using System.Globalization;

namespace IpcPromotionTool.Base.IpcPromotionTool.Locale
{
    public class CustomCultureInfo : CultureInfo
    {
        private readonly string _displayName;
        private readonly string _name;
        private readonly string _nativeName;
        private readonly string _twoLetterISOLanguageName;

        /// <summary>
        /// The single argument fills all four fields: "xx" gives Name, DisplayName, NativeName and
        /// TwoLetterISOLanguageName all equal to "xx".
        /// </summary>
        public CustomCultureInfo(string name)
            : base("de-DE")
        {
            // Initialize the holder in which we can return custom values
            _name = name;
            _displayName = name;
            _nativeName = name;
            _twoLetterISOLanguageName = name;
        }

        public override string DisplayName
        {
            get { return _displayName; }
        }

        public override string Name
        {
            get { return _name; }
        }

        public override string NativeName
        {
            get { return _nativeName; }
        }

        public override string TwoLetterISOLanguageName
        {
            get { return _twoLetterISOLanguageName; }
        }

        public override string ThreeLetterISOLanguageName
        {
            get { return string.Empty; }
        }
    }
}
