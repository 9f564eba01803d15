/*
 * Takes the id out of a graph path key by splitting at the "Id=" marker and removing closing
 * braces, returning null when the key has no usable id.
 */
using System;
using System.Collections.Generic;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ValueObjects;
using Cyravex.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.Helpers
{
    internal static class ArticleChooserHelper
    {
        public static string ExtractGraphPathValueId(KeyValuePair<string, IScalarTypeDictionary<string, object>> graphPathValue)
        {
            string graphId = graphPathValue.Key;
            if (string.IsNullOrEmpty(graphId))
                return null;

            // For example "Node{Id=42}" splits into "Node{" and "42}" and gives "42"; a key
            // starting with "Id=" leaves one part, and a key with the marker twice leaves three,
            // so both return null.
            string[] split = graphId.Split(new[] { "Id=" }, StringSplitOptions.RemoveEmptyEntries);
            if (split.Length != 2)
                return null;

            return split[1].Replace("}", "");
        }
    }
}
