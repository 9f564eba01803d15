/*
 * Pairs an article with the identifiable it targets; both are read-only.
 */
using Cyravex.ComponentModel;

namespace Cyravex.Business.SelectionTool.Model
{
	public interface IArticlePort
	{
		Article Article { get; }

		Identifiable TargetIdentifiable { get; }
	}
}
