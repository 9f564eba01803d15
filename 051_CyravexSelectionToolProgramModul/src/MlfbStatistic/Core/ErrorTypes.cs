/*
 * Enumerates nine failure kinds, from finding and reading files through text, device-type and
 * timestamp lookup.
 */
namespace Cyravex.SelectionTool.Program.Modules.MlfbStatistic.Core
{
	public enum ErrorTypes
	{
		CouldNotFindFile,
		CouldNotReadFile,
		FileIsEmpty,
		CouldNotReadMlfb,
		CouldNotReadOrders,
		ProductServiceIsNull,
		ColudNotFindLocalText,
		ColudNotFindLocalDeviceTypes,
		CouldNotConvertTimeStamp
	}
}
