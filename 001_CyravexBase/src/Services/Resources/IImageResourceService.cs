/*
 * Resolves paths and opens image streams by file name for article, net and potential distribution
 * images; GetGraphicFullPath's isEmbedded defaults to false.
 */
using System.IO;

namespace Cyravex.Base.Services.Resources
{
    public interface IImageResourceService
    {
        string FindArticlePath(string fileName);
        Stream GetArticleImage(string fileName);
        string GetGraphicEmbeddedPath(string simplePath);
        string GetGraphicFullPath(string simplePath, bool isEmbedded = false);
        Stream GetNetImage(string fileName);
        Stream GetPotentialDistributionImage(string fileName);
    }
}
