/*
 * Chart kinds, with Pie fixed at 0 and later members counting up.
 */
namespace Cyravex.IO.Excel
{
    public enum ChartType
    {
        Pie = 0,
        ColumnClustered,
        BarStacked,
        LineMarkers
    }
}
