#region Usings
using Cyravex.Business.ProductDefinition.Messages;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.DesignPatterns;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
#endregion

namespace Cyravex.Business.ProductDefinition.Helper.Xml
{
    /// <summary>
    /// This is not a graph construct! It is a delivery object that doesn't
    /// actually exist in the graph!
    /// It contains the text to be edited for a BusinessObject in the graph.
    /// Normally, this would be an inputelement.
    /// </summary>
    public class DeliveryElementTranslatableText
    {
        #region Fields

        private IMessenger _messenger;

        private string _textEnglish;

        private string _textGerman;

        #endregion

        #region Properties

        /// <summary>
        /// The original element in the graph.
        /// </summary>
        public InputElement InputElement { get; private set; }

        /// <summary>
        /// The unique ID of the element, used for the whatsThis connection in the viewmodel.
        /// </summary>
        public string ElementId { get; set; }

        /// <summary>
        /// The type of the InputElement.
        /// </summary>
        public string ElementType
        {
            get { return InputElement.Type; }
        }

        /// <summary>
        /// Link to the app internal messenger.
        /// </summary>
        private IMessenger Messenger
        {
            // The messenger is resolved lazily on first use, which is already during construction
            // because the constructor sets TextGerman.
            get { return _messenger ?? (_messenger = ServiceLocator.Current.GetInstance<IMessenger>()); }
        }

        /// <summary>
        /// The english text present in the graph.
        /// </summary>
        public string TextEnglish
        {
            get { return _textEnglish; }
            set
            {
                _textEnglish = value;
                // Every assignment publishes an update message, even when the value is unchanged.
                Messenger.Publish(new TranslatableTextUpdatedMessage());
            }
        }

        /// <summary>
        /// The german text present in the graph.
        /// </summary>
        public string TextGerman
        {
            get { return _textGerman; }
            set
            {
                _textGerman = value;
                Messenger.Publish(new TranslatableTextUpdatedMessage());
            }
        }

        /// <summary>
        /// The property to look up on the InputElement for its text.
        /// </summary>
        public string TextProperty { get; set; }

        /// <summary>
        /// The translatable text element to store the translation.
        /// </summary>
        public TranslatedTextElement TranslatedTextElement { get; set; }

        #endregion


        #region Constructor

        /// <summary>
        /// Creates a new translatable text view model item.
        /// </summary>
        /// <param name="textGerman">
        /// Native language text.
        /// </param>
        /// <param name="inputElement">
        /// Original graph database element.
        /// </param>
        /// <param name="textProperty">
        /// The property of the original graph database element, that the text belongs to.
        /// </param>
        /// <param name="elementId">
        /// The unique ID of the element.
        /// </param>
        /// <param name="translatedTextElement">
        /// The translated text element of the graph, if present.
        /// </param>
        public DeliveryElementTranslatableText(string textGerman,
                                               InputElement inputElement, string textProperty, string elementId,
                                               TranslatedTextElement translatedTextElement = null)
        {
            // The setters publish TranslatableTextUpdatedMessage, so constructing an instance
            // already sends one or two messages.
            TextGerman = textGerman;
            InputElement = inputElement;
            TextProperty = textProperty;
            ElementId = elementId;

            // Without a translated text element, TextEnglish stays null and TranslatedTextElement
            // remains unset until assigned.
            if (null != translatedTextElement)
            {
                TranslatedTextElement = translatedTextElement;
                TextEnglish = translatedTextElement.Translation;
            }
        }
        #endregion

        #region Methodes

        /// <summary>
        /// Check if the text has been edited.
        /// </summary>
        /// <returns>True, if the text value has been edited, otherwise false.</returns>
        public bool HasEditedText()
        {
            // A property that is missing or not a string compares as null, so any non-null German
            // text then counts as edited.
            return TextGerman != InputElement.GetProperty(TextProperty) as string;
        }

        /// <summary>
        /// Check if the translation has been edited.
        /// </summary>
        /// <returns>True, if the translation value has been edited, otherwise false.</returns>
        public bool HasEditedTranslation()
        {
            // Without a translation element, only a non-empty English text counts as an edit; with
            // one, any difference from the stored translation does.
            return (null == TranslatedTextElement && !string.IsNullOrEmpty(TextEnglish)) ||
                   (null != TranslatedTextElement && TextEnglish != TranslatedTextElement.Translation);
        }
        #endregion
    }
}
