using System;
using System.Windows.Markup;
using Cyravex.ServiceLocation;
using Cyravex.Text;

namespace Cyravex.Base.Windows.Text
{
    /// <summary>
    /// XAML markup extension {text:Text id}: gives the text of the id from the registered text
    /// provider, or the id itself when no service locator is set up, as in the designer.
    /// </summary>
    public class TextExtension : MarkupExtension
    {
        public TextExtension(string textId)
        {
            TextId = textId;
        }

        public string TextId { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (!ServiceLocator.HasCurrent)
            {
                return TextId;
            }

            return ServiceLocator.Current.GetInstance<ITextProvider<string>>().GetText(TextId);
        }
    }
}
