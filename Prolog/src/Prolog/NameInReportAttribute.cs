/*
 * Attribute that attaches a display name for reports to a field or property, read back through
 * NameInReport.
 */
using System;

namespace Prolog
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class NameInReportAttribute : Attribute
    {
        public readonly string NameInReport;
        public NameInReportAttribute(string name)
        {
            this.NameInReport = name;
        }
    }
}
