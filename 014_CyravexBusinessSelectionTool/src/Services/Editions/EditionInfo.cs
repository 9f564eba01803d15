/*
 * Carries an edition's name, whether loading it failed and whether it is editable, all fixed in
 * readonly fields by the constructor.
 */
namespace Cyravex.Business.SelectionTool.Services.Editions
{
	public class EditionInfo
	{
		public readonly bool IsEditable;
		public readonly bool IsLoadError;
		public readonly string Name;

		public EditionInfo(string name, bool isLoadError, bool isEditable)
		{
			Name = name;
			IsLoadError = isLoadError;
			IsEditable = isEditable;
		}
	}
}
