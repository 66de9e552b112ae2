/*
 * Lists the two formats a system report can use: text or HTML.
 */
namespace RstInterfaces.Report
{
    public enum SystemReportFileType
    {
        Text,
        HTML
    }
}
