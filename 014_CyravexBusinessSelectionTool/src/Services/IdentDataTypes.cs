/*
 * Lists ident data kinds as an enum; with no explicit values, members number from zero in order.
 */
namespace Cyravex.Business.SelectionTool.Services {
	public enum IdentDataTypes {
		MatrixRf200Rf300,

		MatrixRf600,

		Groups,

		MappingForSingleKey,

		MappingForTwoKeys,

		HandheldSuitability,

		Reader,

		Stationary,

		HandheldTransponder,

		Texts,

		ArticleMapping,

		ArticleGroups
	}
}
