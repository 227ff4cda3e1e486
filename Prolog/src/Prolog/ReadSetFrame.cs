/*
 * Check box panel that picks the kinds of data a read takes. A box is created once for each kind
 * in MtrReadSet.All. Setting Meter enables only the boxes of kinds the meter offers. The Set
 * getter builds a read set from the boxes that are both checked and enabled, and the setter checks
 * boxes from a given set. Meter should be assigned before Set is read, since the set is built for
 * that meter.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Galsanor.Meters;

namespace Prolog
{
    /// <summary>
    /// Chooses which kinds of data a read takes (MtrReadSet): one check box per kind, kinds the
    /// meter lacks are disabled.
    /// </summary>
    public class ReadSetFrame : UserControl
    {
        readonly FlowLayoutPanel panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, WrapContents = false };
        /// <summary>
        /// Keyed by data type; a kind listed twice in All would make Add throw.
        /// </summary>
        readonly Dictionary<MtrDataType, CheckBox> boxes = new Dictionary<MtrDataType, CheckBox>();
        Meter meter;

        public ReadSetFrame()
        {
            foreach (var mdt in MtrReadSet.All)
            {
                var cb = new CheckBox { Text = mdt.Description, AutoSize = true };
                boxes.Add(mdt, cb);
                panel.Controls.Add(cb);
            }
            Controls.Add(panel);
        }

        public BusProtocolType? ProtocolType { get; set; }

        public Meter Meter
        {
            get { return meter; }
            set
            {
                meter = value;
                // The set built for the meter with no list decides enabling: a box is enabled
                // exactly when that set contains its kind.
                var all = new MtrReadSet(meter, (IEnumerable<MtrDataType>)null);
                foreach (var kv in boxes)
                    kv.Value.Enabled = all.Contains(kv.Key);
            }
        }

        public MtrReadSet Set
        {
            // Checked but disabled boxes are left out, so a kind ticked before switching to a
            // meter without it is not requested.
            get { return new MtrReadSet(meter, boxes.Where(x => x.Value.Checked && x.Value.Enabled).Select(x => x.Key).ToList()); }
            set
            {
                foreach (var kv in boxes)
                    kv.Value.Checked = value != null && value.ToString().IndexOf(kv.Key.cCode) >= 0;
            }
        }

        public Size ContentSize => panel.PreferredSize;
    }
}
