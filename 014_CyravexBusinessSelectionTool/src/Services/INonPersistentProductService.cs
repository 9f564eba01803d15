// ReSharper disable once CheckNamespace

namespace Cyravex.Business.SelectionTool.Services
{
    /// <summary>
    /// Holds product facts keyed by mlfb: article text, availability and article-group membership,
    /// each with a setter and a query.
    /// </summary>
    public interface INonPersistentProductService
    {
        string GetArticleText(string mlfb);

        bool IsMemberOfArticleGoup(string mlfb, string articleGroup);

        bool IsProductAvailable(string mlfb);

        /// <summary>
        /// Clears a whole group at once, whereas RemoveAsMemberOfArticleGroup drops only one mlfb.
        /// </summary>
        void RemoveAllMembersOfArticleGroup(string articleGroup);

        void RemoveAsMemberOfArticleGroup(string mlfb, string articleGroup);

        void SetArticleText(string mlfb, string text);

        void SetAsMemberOfArticleGroup(string mlfb, string articleGroup);

        void SetProductAvailabilty(string mlfb, bool available);
    }
}
