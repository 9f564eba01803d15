/*
 * Holds three identifier strings for an article, a text, a description and an image ID, which are
 * set once in the constructor and stay read-only afterwards because the setters are private.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.ValueObjects
{
    internal class ForeignArticleData
    {
        public ForeignArticleData(string textId, string descriptionId, string imageId)
        {
            this.TextId = textId;
            this.DescriptionId = descriptionId;
            this.ImageId = imageId;
        }

        public string DescriptionId
        {
            get;
            private set;
        }

        public string ImageId
        {
            get;
            private set;
        }

        public string TextId
        {
            get;
            private set;
        }
    }
}
