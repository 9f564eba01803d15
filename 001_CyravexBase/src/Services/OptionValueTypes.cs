/*
 * Value kinds tested by IsOptionValueType; numbered independently of OptionTypes.
 */
namespace Cyravex.Base.Services
{
    public enum OptionValueTypes
    {
        OptionList,
        ArticleOption,
        GraphicArea,
        Article,
        Graphic,
        InvisibleForCount
    }
}
