using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Galsanor.Meters;

namespace Prolog
{
    /// <summary>
    /// The meter's parameter database at one moment: one tag per Meter.getBasicParams, in that
    /// order (the column order of the _Params table).
    /// </summary>
    public class MtrParamsSnapshot : IEnumerable<DataTag>
    {
        /// <summary>
        /// Separates value and units in the stored text.
        /// </summary>
        private const char EU_SEPARATOR = '·';

        public readonly Meter meter;
        private readonly DataTag[] tags;

        public string MHash { get; set; }

        public MtrParamsSnapshot(Meter meter)
        {
            this.meter = meter;
            tags = meter.getBasicParams();
        }

        /// <summary>
        /// Rebuilds a snapshot from a _Params row: tm, mHash and one CombineValEU text per tag
        /// address.
        /// </summary>
        public MtrParamsSnapshot(Meter meter, DataRow row) : this(meter)
        {
            var tm = (DateTime)row["tm"];
            MHash = row["mHash"] as string;
            foreach (var t in tags)
            {
                t.TimeStamp = tm;
                var s = row.Table.Columns.Contains(t.Address) ? row[t.Address] as string : null;
                if (s == null)
                    continue;
                var sep = s.LastIndexOf(EU_SEPARATOR);
                t.Value = sep < 0 ? s : s.Substring(0, sep);
                t.EU = sep < 0 ? null : s.Substring(sep + 1);
            }
        }

        /// <summary>
        /// The latest time a tag was read.
        /// </summary>
        public DateTime Timestamp
        {
            get { return tags.Length == 0 ? DateTime.MinValue : tags.Max(x => x.TimeStamp); }
        }

        public DataTag FindTag(string channelName, string key)
        {
            return tags.FirstOrDefault(x => x.Channel.Name == channelName && x.def.Key == key);
        }

        /// <summary>
        /// Value and units as stored: "value·units", or the value alone; null when there is no
        /// value.
        /// </summary>
        public static string CombineValEU(DataTag t)
        {
            if (t.Value == null || t.Value == DBNull.Value)
                return null;
            var v = t.Value is byte[] ? BitConverter.ToString((byte[])t.Value).Replace("-", "")
                : Convert.ToString(t.Value, CultureInfo.InvariantCulture);
            return string.IsNullOrEmpty(t.EU) ? v : v + EU_SEPARATOR + t.EU;
        }

        /// <summary>
        /// A stable hash of the stored texts (MD5, hex), equal for equal contents.
        /// </summary>
        public string CalcHash()
        {
            var sb = new StringBuilder();
            foreach (var t in tags)
                sb.Append(t.Address).Append('=').Append(CombineValEU(t)).Append('\n');
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(sb.ToString()))).Replace("-", "");
        }

        public IEnumerator<DataTag> GetEnumerator()
        {
            return ((IEnumerable<DataTag>)tags).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class MtrParamsSnapshotList : List<MtrParamsSnapshot>
    {
        public readonly Meter meter;

        public MtrParamsSnapshotList(Meter meter)
        {
            this.meter = meter;
        }

        /// <summary>
        /// One row per snapshot: tm, psObj (the snapshot), then the stored text of each tag in a
        /// column named by its address and captioned by its field name.
        /// </summary>
        public DataTable AsDataTable()
        {
            var dt = new DataTable();
            dt.Columns.Add("tm", typeof(DateTime));
            dt.Columns.Add("psObj", typeof(object));
            foreach (var t in meter.getBasicParams())
                dt.Columns.Add(t.Address, typeof(string)).Caption = t.FieldName;
            foreach (var ps in this)
            {
                var row = dt.NewRow();
                row["tm"] = ps.Timestamp;
                row["psObj"] = ps;
                foreach (var t in ps)
                    row[t.Address] = (object)MtrParamsSnapshot.CombineValEU(t) ?? DBNull.Value;
                dt.Rows.Add(row);
            }
            return dt;
        }
    }

    /// <summary>
    /// Points at a snapshot already stored for the node, instead of a newly read one.
    /// </summary>
    public class MtrParamsSnapshotReference
    {
        public readonly int nodeId;
        public readonly DateTime refTimestamp;
        public readonly DateTime deviceTime;

        public MtrParamsSnapshotReference(int nodeId, DateTime refTimestamp, DateTime deviceTime)
        {
            this.nodeId = nodeId;
            this.refTimestamp = refTimestamp;
            this.deviceTime = deviceTime;
        }
    }
}
