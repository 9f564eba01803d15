/*
 * Icon sizes whose values equal the number in each name, with 0 for Original and -1 for Custom.
 */
namespace Cyravex.Windows.Controls.Icons
{
    public enum IconSizes
    {
        Original = 0,
        Micro8 = 8,
        Mini16 = 16,
        ToolBar24 = 24,
        Small32 = 32,
        Middle48 = 48,
        Large64 = 64,
        ExtraLarge256 = 256,
        Custom = -1
    }
}
