// Stands in for the meter side of an ADS90 storage unit's files: writes the .AL/.MH file of a
// Galsanor4L meter (a 64-byte header, then the flash ranges of Galsanor4L.getAdsFileLayout) from
// values it computes for the last hours, days and months before a given time.
using System;
using System.Collections.Generic;
using System.Linq;
using Galsanor.Meters;

namespace Ads90StandIn
{
	public static class Flash4L
	{
		public const string HW_REV = "1";
		public const int NT = 1, RD = 1, RH = 9, SP = 0;

		/// <summary>
		/// Archive value of the field with this ordinal on channel ch for the record of time t.
		/// </summary>
		public static float Value(int ordinal, int ch, DateTime t)
		{
			return 10 * (ordinal + 1) + ch + t.Hour / 4f + t.Day / 8f;
		}

		public static float ParamValue(DataTagDef p, int ch, int serial)
		{
			switch (p.Name)
			{
				case "ИД": return serial;
				case "NT": return NT;
				case "СР": return RD;
				case "ЧР": return RH;
				case "СП": return SP;
			}
			return p.Name.StartsWith("ЕИ/") ? 0 : 100 + p.Ordinal + ch / 2f;
		}

		public static float TotalValue(DataTagDef t, int ch)
		{
			return 1000 * (t.Ordinal + 1) + ch;
		}

		public static byte[] BuildFile(Galsanor4L m, bool al, int serial, DateTime now, int hours, int days, int months, int events)
		{
			var layout = m.getAdsFileLayout(al, HW_REV).ToArray();
			var img = Enumerable.Repeat((byte)0xFF, layout.Max(x => x.Start + x.Length)).ToArray();
			img[0x10] = (byte)HW_REV[0];

			foreach (TagDef4L p in m.Tags.All.Where(x => x.Kind == TagKind.Parameter))
				for (int ch = p.ChannelDef.Start; ch < p.ChannelDef.Start + p.ChannelDef.Count; ch++)
				{
					var slot = p.address < 0 ? TSPG741.GetMappedDBParamOrdinal(p.Name, SP).Value : p.Ordinal + (ch == 2 ? 50 : 0);
					put(img, 0x200 + slot * 4, ParamValue(p, ch, serial));
					img[0x100 + slot] = (byte)(p.ChannelDef.Kind == ChannelKind.Common ? 0 : 1);
				}
			foreach (TagDef4L t in m.Tags.All.Where(x => x.Kind == TagKind.TotalCtr))
				for (int ch = t.ChannelDef.Start; ch < t.ChannelDef.Start + t.ChannelDef.Count; ch++)
					put(img, t.address.Value + (ch == 2 ? t.channelOffset.Value : 0), TotalValue(t, ch));

			var last = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0);
			foreach (var a in m.Archives.Cast<ArchiveDef4L>().Where(x => !x.poorMans942))
			{
				var fields = m.ArchiveFields.Where(x => x.ArchiveType == a.ArchiveType).Cast<ArchiveFieldDef4L>().ToArray();
				for (int c = 0; c < a.ChannelDef.Count; c++)
				{
					var ch = a.ChannelDef.Start + c;
					var rec = c == 0 ? a.RecordsAddr : a.RecordsAddr2.Value;
					if (a.ArchiveType == ArchiveType.ErrorsLog || a.ArchiveType == ArchiveType.ParamsLog)
					{
						for (int i = 0; i < events; i++)
						{
							var offs = rec + i * a.RecordSize;
							put(img, offs, (uint)(last.AddMinutes(-7 * i - ch) - new DateTime(2000, 1, 1)).TotalSeconds);
							if (a.ArchiveType == ArchiveType.ErrorsLog)
								img[offs + 4] = (byte)(i + 1);
							else
							{
								put(img, offs + 4, (ushort)(i % 6));
								put(img, offs + 8, (float)i);
							}
						}
						continue;
					}
					var hdr = c == 0 ? a.HeadersAddr.Value : a.HeadersAddr2.Value;
					var times = a.ArchiveType == ArchiveType.Hour ? Enumerable.Range(0, hours).Select(i => last.AddHours(-i))
						: a.ArchiveType == ArchiveType.Day ? Enumerable.Range(0, days).Select(i => last.Date.AddDays(-i))
						: Enumerable.Range(0, months).Select(i => new DateTime(last.Year, last.Month, 1).AddMonths(-i));
					int rno = 0;
					foreach (var t in times.Reverse())
					{
						Array.Copy(new[] { (byte)(t.Year - 2000), (byte)t.Month, (byte)t.Day, (byte)t.Hour }, 0, img, hdr + rno * 4, 4);
						foreach (var f in fields)
							if (f.InternalType == Galsanor4L.BinaryType.NSFlags)
								Array.Copy(new byte[] { (byte)(t.Hour % 8 == 0 ? 1 : 0), 0, 0, 0 }, 0, img, rec + rno * a.RecordSize + f.FieldOffset, 4);
							else
								put(img, rec + rno * a.RecordSize + f.FieldOffset, Value(f.Ordinal, ch, t));
						rno++;
					}
				}
			}

			var file = new List<byte>(new byte[64]);
			file[0] = 0x10;
			file[1] = 0xFF;
			file[2] = 0x3F;
			for (int i = 0; i < 3; i++)
				file[3 + i] = m.ModelId[i];
			foreach (var r in layout)
				file.AddRange(img.Skip(r.Start).Take(r.Length));
			return file.ToArray();
		}

		private static void put(byte[] img, int offs, float v)
		{
			BitConverter.GetBytes(v).CopyTo(img, offs);
		}

		private static void put(byte[] img, int offs, uint v)
		{
			BitConverter.GetBytes(v).CopyTo(img, offs);
		}

		private static void put(byte[] img, int offs, ushort v)
		{
			BitConverter.GetBytes(v).CopyTo(img, offs);
		}
	}
}
