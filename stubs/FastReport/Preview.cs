// Stands in for FastReport's preview and page rendering: shows a prepared report in a window and
// draws the same content into a bitmap.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace FastReport {

    internal class PreparedTable {
        public string Title;
        public string[] Headers;
        public List<string[]> Rows = new List<string[]>();
    }

    internal static class Preview {
        private const int PageWidth = 1000, PageHeight = 1414, Margin = 20;
        private static readonly Font textFont = new Font(FontFamily.GenericSansSerif, 9f);
        private static readonly Font boldFont = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Bold);
        private static readonly Font titleFont = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold);

        /// <summary>
        /// Lines of text as labels and each table as a read-only DataGridView, one under another.
        /// </summary>
        internal static Form CreateForm(Report report) {
            // The window lists the prepared lines and tables as labels and grids, whereas
            // FastReport's preview shows the rendered report pages.
            Form f = new Form { Text = report.Title, Size = new Size(1000, 750), StartPosition = FormStartPosition.CenterScreen };
            Panel panel = new Panel { AutoScroll = true, Size = f.ClientSize, Dock = DockStyle.Fill };
            f.Controls.Add(panel);
            int width = panel.ClientSize.Width - 2 * Margin - SystemInformation.VerticalScrollBarWidth;
            int y = addLabel(panel, report.Title, titleFont, Margin, width);
            foreach (object o in report.Prepared) {
                PreparedTable t = o as PreparedTable;
                if (t == null) {
                    y = addLabel(panel, (string)o, textFont, y, width);
                    continue;
                }
                y = addLabel(panel, t.Title, boldFont, y, width);
                DataGridView grid = new DataGridView {
                    ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
                    AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells, BackgroundColor = SystemColors.Window,
                    Location = new Point(Margin, y), Width = width, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
                };
                for (int i = 0; i < t.Headers.Length; i++)
                    grid.Columns.Add("c" + i, t.Headers[i]);
                foreach (string[] r in t.Rows)
                    grid.Rows.Add(r);
                grid.Height = Math.Min(500, grid.ColumnHeadersHeight + t.Rows.Count * grid.RowTemplate.Height + 3);
                panel.Controls.Add(grid);
                y += grid.Height + Margin;
            }
            return f;
        }

        private static int addLabel(Panel panel, string text, Font font, int y, int width) {
            int height = TextRenderer.MeasureText(text, font, new Size(width, 0), TextFormatFlags.WordBreak).Height;
            panel.Controls.Add(new Label {
                Text = text, Font = font, Location = new Point(Margin, y), Size = new Size(width, height),
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
            });
            return y + height + 4;
        }

        /// <summary>
        /// Page 0 is the whole content in one image; page N is the N-th slice of PageHeight.
        /// </summary>
        internal static Bitmap Draw(Report report, int page) {
            int height;
            using (Bitmap probe = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(probe))
                height = paint(report, g, false);
            // Pages here are fixed PageHeight slices of one continuous drawing rather than the
            // report's designed pages as in FastReport. A row or line can therefore be cut between
            // two pages, and a page number past the end gives a blank white page.
            Bitmap b = new Bitmap(PageWidth, page > 0 ? PageHeight : height);
            using (Graphics g = Graphics.FromImage(b)) {
                g.Clear(Color.White);
                if (page > 0)
                    g.TranslateTransform(0, -(page - 1) * PageHeight);
                paint(report, g, true);
            }
            return b;
        }

        private static int paint(Report report, Graphics g, bool draw) {
            float y = paintText(g, draw, report.Title, titleFont, Margin);
            foreach (object o in report.Prepared) {
                PreparedTable t = o as PreparedTable;
                if (t == null) {
                    y = paintText(g, draw, (string)o, textFont, y);
                } else {
                    y = paintText(g, draw, t.Title, boldFont, y);
                    y = paintTable(g, draw, t, y);
                }
            }
            return (int)y + Margin;
        }

        private static float paintText(Graphics g, bool draw, string text, Font font, float y) {
            SizeF s = g.MeasureString(text, font, PageWidth - 2 * Margin);
            if (draw)
                g.DrawString(text, font, Brushes.Black, new RectangleF(Margin, y, PageWidth - 2 * Margin, s.Height));
            return y + s.Height + 4;
        }

        /// <summary>
        /// Columns take their widest text; a table wider than the page is narrowed to fit.
        /// </summary>
        private static float paintTable(Graphics g, bool draw, PreparedTable t, float y) {
            float rowHeight = textFont.GetHeight(g) + 4;
            if (draw) {
                float[] w = t.Headers.Select((h, i) => t.Rows.Select(r => g.MeasureString(r[i], textFont).Width)
                    .Concat(new[] { g.MeasureString(h, textFont).Width }).Max() + 6).ToArray();
                float k = Math.Min(1f, (PageWidth - 2 * Margin) / Math.Max(1f, w.Sum()));
                paintRow(g, t.Headers, w, k, y, rowHeight, true);
                for (int i = 0; i < t.Rows.Count; i++)
                    paintRow(g, t.Rows[i], w, k, y + (i + 1) * rowHeight, rowHeight, false);
            }
            return y + (t.Rows.Count + 1) * rowHeight + Margin / 2;
        }

        private static void paintRow(Graphics g, string[] cells, float[] w, float k, float y, float h, bool header) {
            float x = Margin;
            for (int i = 0; i < cells.Length; i++) {
                RectangleF r = new RectangleF(x, y, w[i] * k, h);
                if (header)
                    g.FillRectangle(Brushes.Gainsboro, r);
                g.DrawRectangle(Pens.Gray, r.X, r.Y, r.Width, r.Height);
                g.DrawString(cells[i], textFont, Brushes.Black, new RectangleF(r.X + 3, r.Y + 2, r.Width - 3, r.Height - 2));
                x += r.Width;
            }
        }
    }
}
