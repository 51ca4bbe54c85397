/*
 * Enumerates three chart time granularities: day, month and year.
 */
namespace Chinese
{
    public enum ChartDataType
    {
        Day,
        Month,
        Year,
    }
}
