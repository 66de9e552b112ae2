/*
 * One labelled value in a system report, grouped by category.
 */
namespace RstInterfaces.Report
{
    public enum SystemReportCategory
    {
        SystemInformation,
        IRST,
        HardwareInformation,
        /// <summary>
        /// These aliases share numbers with other members: Generic equals SystemInformation and
        /// Controller equals IRST, so each pair names the same category.
        /// </summary>
        Generic = SystemInformation,
        Controller = IRST,
    }

    public interface ISystemReportElement
    {
        SystemReportCategory Category { get; }
        string Label { get; }
        string Value { get; }
    }
}
