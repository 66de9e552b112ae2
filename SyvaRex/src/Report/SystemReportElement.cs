/*
 * Holds one report row of category, label and value. A row with neither label nor value renders as
 * an empty separator line.
 */
using RstInterfaces.Report;

namespace SyvaRex.Report
{
    public struct SystemReportElement : ISystemReportElement
    {
        public SystemReportCategory Category { get; }
        public string Label { get; }
        public string Value { get; }

        public SystemReportElement(SystemReportCategory category, string label, string value)
        {
            Category = category;
            Label = label;
            Value = value;
        }

        public override string ToString()
        {
            var isEmptyLine = string.IsNullOrEmpty(Label) && string.IsNullOrEmpty(Value);
            var isDividingLine = !string.IsNullOrEmpty(Label) && Label.EndsWith(":");

            if (isEmptyLine)
            {
                return string.Empty;
            }

            // A label already ending in a colon gets only a space, so "Size:" with "1" gives
            // "Size: 1".
            return isDividingLine ? Label + " " + Value : Label + ": " + Value;
        }
    }
}
