/*
 * Turns records of an XML export into DataTables. importIntervalArchive maps field definitions to
 * columns and timed records to rows, decoding hex-encoded floats through x4ConvertFP.
 * importServiceArchive builds an event table and adds fault descriptions for Galsanor4 meters.
 */
using DbServices;
using Galsanor.Meters;
using System;
using System.Data;
using System.Globalization;
using System.Xml;
using System.Windows.Forms;

namespace Prolog
{
	/// <summary>
	/// Вспомогательные функции для импорта файлов от АДС90
	/// </summary>
	public class AdsFileImport
	{
		/// <summary>
		/// Time attributes that don't match this exact pattern make ParseExact throw
		/// FormatException.
		/// </summary>
		static string DDF_DATETIME_FORMAT = "dd.MM.yyyy HH:mm:ss";

		private static DataTable importTotals(
			DbService dbServices, 
			XmlDocument adsFile, 
			Meter m, 
			int mtrId)
		{
			throw new Exception("review");
		}

		/// <summary>
		/// Handles fragment records, where the values go in form "$FFCC"
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		private static object x4ConvertFP(string str)
		{
			if (str.StartsWith("$")) {
				// Hex pairs after the '$' are stored in reverse so BitConverter reads them least
				// significant first: "$3F800000" gives bytes {00,00,80,3F}, which is 1.0 on a
				// little-endian machine.
				int l = (str.Length - 1) / 2;
				byte[] dataFrame = new byte[l];

				for (int i = 0; i < l; i++) {
					dataFrame[l - 1 - i] = Convert.ToByte(str.Substring(1 + i * 2, 2), 16);
				}

				if (l == 4) {
					return BitConverter.ToSingle(dataFrame, 0);
				} else if (l == 8) {
					return BitConverter.ToDouble(dataFrame, 0);
				} else {
					// Only 8 or 16 hex digits are accepted, so a bare "$" also ends here.
					throw new Exception("ADS90 XML float format error");
				}
			} else {
				return str;
			}
		}

		private static DataTable importIntervalArchive(Meter m, XmlNodeList fls, XmlNodeList rcs)
		{
			DataTable ret = new DataTable();
			ret.BeginLoadData();
			ret.Columns.Add("tm", typeof(DateTime));
			foreach (XmlNode fl in fls) {
				string colName = fl.Attributes["Name"].Value;
				// Replace changes every "NS" in the name, not only the trailing one.
				if (colName.EndsWith("NS")) {
					colName = colName.Replace("NS", "НС");
				}
				DataColumn c = ret.Columns.Add(colName, typeof(object));
				string ID = fl.Attributes["ID"].Value;
				if (!string.IsNullOrEmpty(ID)) {
					// Only the number before the first 'т' or 'п' is kept, and Convert.ToInt32
					// throws if that part is not numeric.
					string[] parts = ID.Split(new char[] { 'т', 'п' });
					c.ExtendedProperties["ordinal"] = Convert.ToInt32(parts[0]);
				}
				c.ExtendedProperties["EU"] = fl.Attributes["Units"].Value;
			}
			for (int i = 0; i < rcs.Count; i++) {
				object[] row = new object[ret.Columns.Count];
				row[0] = DateTime.ParseExact(rcs[i].Attributes["Time"].Value, DDF_DATETIME_FORMAT, CultureInfo.InvariantCulture);
				bool empty = true;
				foreach (XmlAttribute a in rcs[i].Attributes) {
					if (a.Name != "Time") {
						// The number after the attribute name's first character picks the column,
						// offset by one for "tm": a name like "x3" fills row[4], the fourth field
						// column, and a number past the last field throws.
						int ordinal = Convert.ToInt32(a.Name.Substring(1, a.Name.Length - 1));
						// Values ending in "?" stay null, and a record with no other value adds no
						// row.
						if (!a.Value.EndsWith("?")) {
							row[1 + ordinal] = x4ConvertFP(a.Value);
							empty = false;
						}
					}
				}
				if (!empty) {
					ret.Rows.Add(row);
				}
			}
			ret.EndLoadData();
			return ret;
		}

		private static DataTable importServiceArchive(
			Meter m,
			int mtrId,
			Tuple<ArchiveType, string> archDef,
			XmlNodeList rcs)
		{
			DataTable ret = new DataTable("Event");
			ret.Columns.Add("tm", typeof(DateTime));
			ret.Columns.Add("event", typeof(string));
			ret.Columns.Add("extInfo", typeof(string));

			ret.BeginLoadData();
			foreach (XmlNode r in rcs) {
				DateTime tm = DateTime.ParseExact(r.Attributes["Time"].Value, DDF_DATETIME_FORMAT, CultureInfo.InvariantCulture);

				object[] d = new object[3];
				d[0] = tm;
				string e = r.Attributes["Event"].Value;
				string ex = r.Attributes["Info"].Value;
				if (m is Galsanor4) {
					// With more than one group, the Info text is moved in front of the event name
					// and the Info column is left empty.
					if (m.MaxGroups > 1) {
						e = ex + " " + e;
						ex = null;
					}

					// The fault is read from the event as recorded, before any Info text.
					string ev = r.Attributes["Event"].Value;
					if (ev.StartsWith("НС") || ev.StartsWith("ДС")) {
						if (ev.EndsWith("+")) {
							// The number between the two-letter prefix and the '+' selects the
							// description: "НС12+" gives 12. Text that is not a number from 0 to
							// 255 throws.
							byte x = Convert.ToByte(ev.Substring(2, ev.Length - 3));
							ex = ((Galsanor4)m).GetNSDescription(x);
						}
					}
				}
				d[1] = e;
				d[2] = ex;
				ret.Rows.Add(d);
			}
			ret.EndLoadData();
			return ret;
		}
	}
}
