// Stands in for NLog.Windows.Forms' RichTextBoxTarget: writes log rows, coloured by rule, into the
// RichTextBox ControlName of the open form FormName, keeping rows until that form is open.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NLog.Conditions;
using NLog.Targets;

namespace NLog.Windows.Forms
{
    public enum RichTextBoxTargetMessageRetentionStrategy
    {
        None,
        All,
        OnlyMissed
    }

    public class RichTextBoxRowColoringRule
    {
        public ConditionExpression Condition { get; set; }
        public string FontColor { get; set; }
        public string BackgroundColor { get; set; }
    }

    [Target("RichTextBox")]
    public class RichTextBoxTarget : TargetWithLayout
    {
        private static readonly RichTextBoxRowColoringRule[] defaultRules =
        {
            Rule("Fatal", "White", "Red"),
            Rule("Error", "Red", null),
            Rule("Warn", "DarkOrange", null),
            Rule("Debug", "Gray", null),
            Rule("Trace", "DarkGray", null),
        };

        private readonly Queue<Row> retained = new Queue<Row>();
        private readonly System.Threading.Timer retainedTimer;

        public RichTextBoxTarget()
        {
            retainedTimer = new System.Threading.Timer(_ => Show(null));
        }

        public bool AutoScroll { get; set; }
        public int MaxLines { get; set; }
        public string ControlName { get; set; }
        public string FormName { get; set; }
        public bool UseDefaultRowColoringRules { get; set; }
        /// <summary>
        /// Ignored in this stub: with no form FormName open, rows wait or are dropped, whereas NLog
        /// with this set creates a form holding the box.
        /// </summary>
        public bool AllowAccessoryFormCreation { get; set; }
        public RichTextBoxTargetMessageRetentionStrategy MessageRetention { get; set; }
        /// <summary>
        /// Also ignored: rows are added as plain text, while NLog with this set makes links in the
        /// output clickable.
        /// </summary>
        public bool SupportLinks { get; set; }
        public IList<RichTextBoxRowColoringRule> RowColoringRules { get; } = new List<RichTextBoxRowColoringRule>();

        protected override void Write(LogEventInfo logEvent)
        {
            var rules = UseDefaultRowColoringRules ? RowColoringRules.Concat(defaultRules) : RowColoringRules;
            Show(new Row
            {
                Text = Layout.Render(logEvent),
                Rule = rules.FirstOrDefault(r => true.Equals(r.Condition?.Evaluate(logEvent)))
            });
        }

        // Shows the retained rows and then row (if any); while the box is absent keeps them (unless
        // retention is None) and looks for the box again twice a second.
        private void Show(Row row)
        {
            lock (retained)
            {
                if (row != null)
                    retained.Enqueue(row);
                if (retained.Count == 0)
                    return;
                RichTextBox box = FindBox();
                if (box == null)
                {
                    if (MessageRetention == RichTextBoxTargetMessageRetentionStrategy.None)
                        retained.Clear();
                    else
                        retainedTimer.Change(500, Timeout.Infinite);
                    return;
                }
                Row[] rows = retained.ToArray();
                retained.Clear();
                box.BeginInvoke((Action)(() => Append(box, rows)));
            }
        }

        private RichTextBox FindBox()
        {
            Form form = Application.OpenForms[FormName];
            if (form == null || !form.IsHandleCreated)
                return null;
            RichTextBox box = form.Controls.Find(ControlName, true).FirstOrDefault() as RichTextBox;
            return box != null && box.IsHandleCreated && !box.IsDisposed ? box : null;
        }

        private void Append(RichTextBox box, Row[] rows)
        {
            foreach (Row row in rows)
            {
                box.Select(box.TextLength, 0);
                box.SelectionColor = string.IsNullOrEmpty(row.Rule?.FontColor) ? box.ForeColor : Color.FromName(row.Rule.FontColor);
                box.SelectionBackColor = string.IsNullOrEmpty(row.Rule?.BackgroundColor) ? box.BackColor : Color.FromName(row.Rule.BackgroundColor);
                box.SelectedText = row.Text + "\n";
            }
            int excess = box.Lines.Length - 1 - MaxLines;
            if (MaxLines > 0 && excess > 0)
            {
                box.Select(0, box.GetFirstCharIndexFromLine(excess));
                box.SelectedText = "";
            }
            box.Select(box.TextLength, 0);
            if (AutoScroll)
                box.ScrollToCaret();
        }

        private static RichTextBoxRowColoringRule Rule(string level, string fontColor, string backgroundColor)
        {
            return new RichTextBoxRowColoringRule
            {
                Condition = ConditionParser.ParseExpression("level == LogLevel." + level),
                FontColor = fontColor,
                BackgroundColor = backgroundColor
            };
        }

        private class Row
        {
            public string Text;
            public RichTextBoxRowColoringRule Rule;
        }
    }
}
