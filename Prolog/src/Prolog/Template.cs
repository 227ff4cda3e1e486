using System;
using System.IO;
using System.Xml.Linq;
using Galsanor.Meters;

namespace Prolog
{
    /// <summary>
    /// A report template (*.prx): its report definition and, on the definition's root, the meter
    /// class it is made for (MeterType), its kind (ReportType: Day or Month) and Description. Its id
    /// is the file name without the extension.
    /// </summary>
    public class Template
    {
        public string FileName { get; }
        public string id { get; }
        public string description { get; }
        public string meterType { get; }
        public ReportType ReportType { get; }
        public FastReport.Report Report { get; } = new FastReport.Report();

        public Template(string fileName)
        {
            FileName = fileName;
            id = Path.GetFileNameWithoutExtension(fileName);
            var root = XDocument.Load(fileName).Root;
            description = (string)root.Attribute("Description");
            meterType = (string)root.Attribute("MeterType");
            Enum.TryParse((string)root.Attribute("ReportType"), out ReportType rt);
            ReportType = rt;
            Report.Load(fileName);
        }

        public Meter Meter => Meter.FromTypeString(meterType);
    }

    /// <summary>
    /// A row of NodeEditForm's template bindings: a template (null when missing) and whether the
    /// node is bound to it.
    /// </summary>
    public class LocalTemplateBinding
    {
        public Template template { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public bool bound { get; set; }
    }
}
