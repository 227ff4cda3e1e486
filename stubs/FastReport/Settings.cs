// Stands in for FastReport's environment and designer settings, report info and the enums the program sets.
using System;
using System.Drawing;

namespace FastReport {

    /// <summary>
    /// Settings are shared by every report, as the program sets them once per process.
    /// </summary>
    public class EnvironmentSettings {
        internal static readonly DesignerSettings Designer = new DesignerSettings();

        public DesignerSettings DesignerSettings { get { return Designer; } }
        public bool UseRibbonUI { get; set; }
    }

    public class DesignerSettings {
        public bool ShowInTaskbar { get; set; }
        public DesignerRestrictions Restrictions { get; } = new DesignerRestrictions();
    }

    public class DesignerRestrictions {
        public bool DontSaveReport { get; set; }
    }

    [Flags]
    public enum Restrictions {
        None = 0,
        DontMove = 1,
        DontModify = 2,
        DontEdit = 4,
        DontDelete = 8,
        HideAllProperties = 16
    }

    public enum PageRange {
        All,
        PageNumbers
    }

    public class ReportInfo {
        public Image Picture { get; set; }
    }
}
