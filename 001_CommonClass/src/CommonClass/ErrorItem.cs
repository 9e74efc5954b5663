/*
 * Pairs a PanNo with the value reported for it, as plain data.
 */
namespace CommonClass
{
    public class ErrorItem
    {
        public string PanNo { get; set; }
        public string ReportedValue { get; set; }
    }
}
