// Stands in for FastReport.Report: a plain XML report definition, its dictionary of parameters and
// data sources, a preview window, an image export and a text designer.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using FastReport.Data;
using FastReport.Export;

namespace FastReport {

    /// <summary>
    /// The definition is &lt;Report Title="…"&gt; with a &lt;Dictionary&gt; (TableDataSource with Column
    /// children, Parameter trees) and a &lt;Page&gt; of &lt;Text&gt; lines and &lt;Data DataSource="…"&gt; bands.
    /// Texts hold [Source.Column] or [Parameter.Name] expressions, optionally with ":format".
    /// </summary>
    public class Report {
        private XElement definition = new XElement("Report", new XElement("Page"));
        private string fileName;

        internal string Title;
        internal List<object> Prepared;

        public Dictionary Dictionary { get; } = new Dictionary();
        public ReportInfo ReportInfo { get; } = new ReportInfo();
        /// <summary>
        /// Kept, but nothing here reads it, because this stub compiles no script; FastReport adds
        /// these assemblies when it compiles the report's code.
        /// </summary>
        public string[] ReferencedAssemblies { get; set; } = new string[0];

        public void Load(string fileName) {
            XElement root = XElement.Load(fileName);
            checkRoot(root);
            Dictionary.Clear();
            XElement dict = root.Element("Dictionary");
            if (dict != null) {
                foreach (XElement e in dict.Elements("TableDataSource")) {
                    // Every data source read from the file starts enabled, whatever the file
                    // holds, whereas FastReport restores the Enabled state saved with it.
                    TableDataSource ds = new TableDataSource { Name = (string)e.Attribute("Name"), Enabled = true };
                    foreach (XElement c in e.Elements("Column")) {
                        string type = (string)c.Attribute("DataType");
                        ds.Columns.Add(new Column { Name = (string)c.Attribute("Name"), DataType = type == null ? null : Type.GetType(type) });
                    }
                    Dictionary.AddChild(ds);
                }
                foreach (XElement e in dict.Elements("Parameter")) {
                    Dictionary.AddChild(readParameter(e));
                }
            }
            definition = root;
            this.fileName = fileName;
        }

        /// <summary>
        /// The Dictionary part is written from the current data sources and parameters.
        /// </summary>
        public void Save(string fileName) {
            toXml().Save(fileName);
            this.fileName = fileName;
        }

        private static void checkRoot(XElement root) {
            if (root.Name != "Report")
                throw new FormatException("Ожидался элемент <Report>, найден <" + root.Name + ">");
        }

        private static Parameter readParameter(XElement e) {
            // Only the name, the description and nested parameters are read. A parameter's data
            // type, value or Expression in the file is dropped, whereas FastReport restores them.
            Parameter p = new Parameter { Name = (string)e.Attribute("Name"), Description = (string)e.Attribute("Description") };
            foreach (XElement c in e.Elements("Parameter"))
                p.Parameters.Add(readParameter(c));
            return p;
        }

        private static XElement writeParameter(Parameter p) {
            return new XElement("Parameter", new XAttribute("Name", p.Name),
                p.Description == null ? null : new XAttribute("Description", p.Description),
                p.Parameters.Select(writeParameter));
        }

        private XElement toXml() {
            XElement root = new XElement(definition);
            root.Element("Dictionary")?.Remove();
            root.AddFirst(new XElement("Dictionary",
                Dictionary.DataSources.OfType<TableDataSource>().Select(ds => new XElement("TableDataSource",
                    new XAttribute("Name", ds.Name),
                    ds.Columns.Select(c => new XElement("Column", new XAttribute("Name", c.Name),
                        c.DataType == null ? null : new XAttribute("DataType", c.DataType.FullName))))),
                Dictionary.ChildObjects.OfType<Parameter>().Select(writeParameter)));
            return root;
        }

        #region parameters and data

        /// <summary>
        /// A dotted name is a path in the parameter tree: "Узел.Прибор.Тип".
        /// </summary>
        private Parameter findParameter(string complexName, bool create) {
            Parameter p = null;
            foreach (string part in complexName.Split('.')) {
                IEnumerable<Parameter> level = p == null ? Dictionary.ChildObjects.OfType<Parameter>() : p.Parameters;
                Parameter next = level.FirstOrDefault(x => x.Name == part);
                if (next == null) {
                    if (!create)
                        return null;
                    next = new Parameter { Name = part };
                    if (p == null)
                        Dictionary.AddChild(next);
                    else
                        p.Parameters.Add(next);
                }
                p = next;
            }
            return p;
        }

        public void SetParameterValue(string complexName, object value) {
            findParameter(complexName, true).Value = value;
        }

        public Parameter GetParameter(string complexName) {
            return findParameter(complexName, false);
        }

        /// <summary>
        /// A data source new to the dictionary stays disabled until the caller enables it.
        /// </summary>
        public void RegisterData(DataTable data, string name) {
            TableDataSource ds = Dictionary.DataSources.FindByName(name) as TableDataSource;
            if (ds == null) {
                ds = new TableDataSource { Name = name };
                foreach (DataColumn c in data.Columns)
                    ds.Columns.Add(new Column { Name = c.ColumnName, DataType = c.DataType });
                Dictionary.AddChild(ds);
            }
            ds.Table = data;
        }

        public DataSourceBase GetDataSource(string alias) {
            return Dictionary.DataSources.FindByName(alias);
        }

        #endregion

        #region preparing

        /// <summary>
        /// Evaluates the page against the data: its lines of text, a table per Data band, a table
        /// per other enabled data source and the table of parameters.
        /// </summary>
        public bool Prepare() {
            Title = eval((string)definition.Attribute("Title") ?? Path.GetFileNameWithoutExtension(fileName ?? ""), null, null);
            Prepared = new List<object>();
            List<TableDataSource> shown = new List<TableDataSource>();
            XElement page = definition.Element("Page");
            if (page != null) {
                foreach (XElement e in page.Elements()) {
                    if (e.Name == "Text") {
                        Prepared.Add(eval(e.Value, null, null));
                    } else if (e.Name == "Data") {
                        TableDataSource ds = GetDataSource((string)e.Attribute("DataSource")) as TableDataSource;
                        if (ds != null && ds.Enabled && ds.Table != null) {
                            Prepared.Add(prepareTable(ds, e.Elements("Text").ToList(), eval((string)e.Attribute("Title") ?? ds.Name, null, null)));
                            shown.Add(ds);
                        }
                    }
                }
            }
            // Enabled data sources that no Data band names still get a table of all their columns
            // here; FastReport prints only what the report's bands lay out.
            foreach (TableDataSource ds in Dictionary.DataSources.OfType<TableDataSource>()) {
                if (ds.Enabled && ds.Table != null && !shown.Contains(ds))
                    Prepared.Add(prepareTable(ds, new List<XElement>(), ds.Name));
            }
            // This stub alone adds the parameter table to every prepared report; FastReport shows
            // parameters only where the report's objects refer to them.
            PreparedTable pars = new PreparedTable { Title = "Параметры", Headers = new[] { "Параметр", "Значение" } };
            addParameterRows(pars, "", Dictionary.ChildObjects.OfType<Parameter>());
            Prepared.Add(pars);
            // Always true here; FastReport's Prepare returns false when the report is not
            // prepared, for example when preparing is aborted.
            return true;
        }

        /// <summary>
        /// Without Text cells the band shows every column of the table under its caption.
        /// </summary>
        private PreparedTable prepareTable(TableDataSource ds, List<XElement> cells, string title) {
            PreparedTable t = new PreparedTable { Title = title };
            if (cells.Count == 0) {
                t.Headers = ds.Table.Columns.Cast<DataColumn>().Select(c => c.Caption).ToArray();
                foreach (DataRow r in ds.Table.Rows)
                    t.Rows.Add(r.ItemArray.Select(v => format(v, null)).ToArray());
            } else {
                t.Headers = cells.Select(c => eval((string)c.Attribute("Caption") ?? c.Value, null, null)).ToArray();
                foreach (DataRow r in ds.Table.Rows)
                    t.Rows.Add(cells.Select(c => eval(c.Value, ds, r)).ToArray());
            }
            return t;
        }

        private static void addParameterRows(PreparedTable t, string path, IEnumerable<Parameter> pars) {
            foreach (Parameter p in pars) {
                if (p.Parameters.Count > 0)
                    addParameterRows(t, path + p.Name + ".", p.Parameters);
                else
                    t.Rows.Add(new[] { path + p.Name, format(p.Value, null) });
            }
        }

        /// <summary>
        /// An expression that names neither a column nor a parameter stays in the text as written.
        /// </summary>
        private string eval(string text, TableDataSource current, DataRow row) {
            // FastReport compiles bracketed expressions as code, so arithmetic, function calls or
            // other expressions it would compute stay as literal text in this stub.
            return Regex.Replace(text, @"\[([^\[\]]+)\]", m => evalExpression(m.Groups[1].Value, current, row) ?? m.Value);
        }

        /// <summary>
        /// [Source.Column] takes the band's current row, or the first row outside that source's
        /// band; otherwise the name is a parameter's.
        /// </summary>
        private string evalExpression(string expr, TableDataSource current, DataRow row) {
            string fmt = null;
            int colon = expr.IndexOf(':');
            if (colon > 0) {
                fmt = expr.Substring(colon + 1);
                expr = expr.Substring(0, colon);
            }
            int dot = expr.IndexOf('.');
            TableDataSource ds = dot > 0 ? GetDataSource(expr.Substring(0, dot)) as TableDataSource : null;
            string column = dot > 0 ? expr.Substring(dot + 1) : null;
            if (ds != null && ds.Table != null && ds.Table.Columns.Contains(column)) {
                DataRow r = ds == current ? row : ds.Table.Rows.Count > 0 ? ds.Table.Rows[0] : null;
                return r == null ? "" : format(r[column], fmt);
            }
            Parameter p = GetParameter(expr);
            return p == null ? null : format(p.Value, fmt);
        }

        private static string format(object v, string fmt) {
            if (v == null || v == DBNull.Value)
                return "";
            if (v is byte[])
                return BitConverter.ToString((byte[])v);
            if (fmt != null && v is IFormattable)
                return ((IFormattable)v).ToString(fmt, null);
            if (v is double || v is float)
                return ((IFormattable)v).ToString("0.###", null);
            return v.ToString();
        }

        #endregion

        public void Show(bool modal, IWin32Window owner) {
            Prepare();
            Form f = Preview.CreateForm(this);
            if (modal) {
                using (f)
                    f.ShowDialog(owner);
            } else {
                f.Show(owner);
            }
        }

        public void Export(ExportBase export, Stream stream) {
            if (Prepared == null)
                Prepare();
            export.Export(this, stream);
        }

        /// <summary>
        /// Shows the definition as XML text. Save takes the text back (its Dictionary part is
        /// rewritten from the current dictionary) and writes the report's file. Returns true when
        /// saved.
        /// </summary>
        public bool Design() {
            bool saved = false;
            bool readOnly = EnvironmentSettings.Designer.Restrictions.DontSaveReport;
            // A plain XML text box takes the place of FastReport's visual designer, with no bands
            // or objects to edit with the mouse.
            using (Form f = new Form()) {
                f.Text = "Шаблон отчёта: " + (fileName ?? (string)definition.Attribute("Title"));
                f.ShowInTaskbar = EnvironmentSettings.Designer.ShowInTaskbar;
                f.Size = new Size(900, 700);
                TextBox text = new TextBox {
                    Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill,
                    Font = new Font(FontFamily.GenericMonospace, 10f), Text = toXml().ToString(), ReadOnly = readOnly
                };
                Button save = new Button { Text = "Сохранить", Dock = DockStyle.Bottom, Enabled = !readOnly };
                save.Click += (s, e) => {
                    try {
                        XElement root = XElement.Parse(text.Text);
                        checkRoot(root);
                        definition = root;
                        if (fileName != null)
                            Save(fileName);
                        saved = true;
                    } catch (Exception x) {
                        MessageBox.Show(x.Message, f.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                };
                f.Controls.Add(text);
                f.Controls.Add(save);
                f.ShowDialog();
            }
            return saved;
        }
    }
}
