/*
 * Checks that ADSFile turns meter data files into MeterData. Each test builds a file with the
 * Flash4L or MeterFiles helpers, or by hand, and passes it with a file name to parse. It then
 * checks the meter, the identifier, parameter tags, archive row counts, sample archive values and
 * totals, or, for damaged input, a null result with a message in diags. Expected archive values
 * come from the same helpers that built the files (Flash4L.Value, StandInMeter.ArchiveValue), so
 * the tests check that parsing returns what was written, not fixed numbers.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Ads90StandIn;
using Galsanor.ADS;
using Galsanor.Comms.Protocols;
using Galsanor.Meters;
using MeterStandIn;
using Xunit;

namespace Prolog.Tests
{
    public class ADSFileTests
    {
        /// <summary>
        /// A fixed time rather than the clock, so rows built around it can be looked up at known
        /// times, such as the whole hour just before it in the first test.
        /// </summary>
        private static readonly DateTime now = new DateTime(2024, 3, 15, 10, 30, 0);

        /// <summary>
        /// The file name goes along with the bytes because the tests pair each content with a name
        /// ending in .AL, .MH or .MHp; diags receives the parser's messages for the assertions.
        /// </summary>
        private static MeterData parse(string name, byte[] data, out string diags)
        {
            return new ADSFile(name, data).Parse(out diags);
        }

        [Fact]
        public void Galsanor4LFileGivesParamsArchivesAndTotals()
        {
            // The 72 matches the hour row count asserted below, and the 40 matches the day row
            // count asserted in the packed test.
            var data = Flash4L.BuildFile((Galsanor4L)Meter.SPT943, true, 4242, now, 72, 40, 14, 5);
            string diags;
            var md = parse("Д002.AL", data, out diags);

            // Passing diags as the message makes a failed parse show the parser's own diagnostics
            // instead of a bare null.
            Assert.True(md != null, diags);
            Assert.Same(Meter.SPT943, md.meter);
            Assert.Equal("4242", md.info.id);
            Assert.Equal(Flash4L.RH, (int)md.info.rh);
            Assert.Equal(107.5, Convert.ToDouble(md.bd.FindTag("ТВ1", "tх").Value));
            // Checks that the ОБЩ tag ИД and the ТВ1 tag СП do not come out with the same value.
            Assert.NotEqual(md.bd.FindTag("ОБЩ", "ИД").Value, md.bd.FindTag("ТВ1", "СП").Value);

            var hour = (IntervalArchive)md.archives[ArchiveType.Hour];
            Assert.Equal(72, hour.Table.Rows.Count);
            var t = new DateTime(2024, 3, 15, 10, 0, 0);
            var q2 = Meter.SPT943.ArchiveFields.First(x => x.ArchiveType == ArchiveType.Hour && x.Name == "Q");
            // The expected value is computed by Flash4L.Value from the field's ordinal, channel 2
            // and the row time, so the ТВ2_Q column must hold what the builder wrote for that
            // hour, to 3 decimal places.
            Assert.Equal(Flash4L.Value(q2.Ordinal, 2, t), (double)hour.Table.Rows.Find(t)["ТВ2_Q"], 3);
            var day = (IntervalArchive)md.archives[ArchiveType.Day];
            // Day rows are looked up at hour Flash4L.RH of the day, the same value info.rh is
            // checked against above.
            Assert.NotNull(day.Table.Rows.Find(new DateTime(2024, 3, 15, Flash4L.RH, 0, 0)));

            // Single throws when no total, or more than one, is named V2 on channel 2, so the test
            // also requires exactly one.
            Assert.Equal(2002, Convert.ToDouble(md.totalTags.Single(x => x.Name == "V2" && x.Channel.No == 2).Value));
            Assert.Equal(10, ((ServiceArchive)md.archives[ArchiveType.ErrorsLog]).Records.Count);
        }

        [Fact]
        public void PackedMhFileHasNoHourRecords()
        {
            var raw = Flash4L.BuildFile((Galsanor4L)Meter.SPG741, false, 77, now, 72, 40, 14, 5);
            // The using must close the GZipStream before ms.ToArray, because the last compressed
            // block and the gzip trailer are written only on close; ToArray still works on the
            // closed MemoryStream.
            var ms = new MemoryStream();
            using (var z = new GZipStream(ms, CompressionMode.Compress))
                z.Write(raw, 0, raw.Length);
            string diags;
            var md = parse("Д003.MHp", ms.ToArray(), out diags);

            Assert.True(md != null, diags);
            // With false passed to BuildFile and an .MHp name, the hour archive is present but
            // empty, while all 40 day rows still come through.
            Assert.Equal(0, ((IntervalArchive)md.archives[ArchiveType.Hour]).Table.Rows.Count);
            Assert.Equal(40, ((IntervalArchive)md.archives[ArchiveType.Day]).Table.Rows.Count);
            Assert.Equal(106.0, Convert.ToDouble(md.bd.FindTag("ОБЩ", "Pб").Value));
        }

        [Fact]
        public void TruncatedGalsanor4LFileIsRejected()
        {
            var data = Flash4L.BuildFile((Galsanor4L)Meter.SPT941, true, 1, now, 72, 40, 14, 5);
            string diags;
            // Only the first half of a valid file is passed; parse must return null and name the
            // bad length in diags, because a thrown exception fails the test.
            Assert.Null(parse("Д001.AL", data.Take(data.Length / 2).ToArray(), out diags));
            Assert.Contains("некорректная длина файла", diags);
        }

        [Fact]
        public void Galsanor4MFileGivesParamsArchivesAndLogs()
        {
            string diags;
            var md = parse("Д004.AL", MeterFiles.Build(Meter.SPT941_20, true, "4204"), out diags);

            Assert.True(md != null, diags);
            Assert.Same(Meter.SPT941_20, md.meter);
            Assert.Equal("4204", md.info.id);
            var hour = (IntervalArchive)md.archives[ArchiveType.Hour];
            Assert.Equal(72, hour.Table.Rows.Count);
            // The last row is checked against StandInMeter.ArchiveValue for that row's own
            // timestamp in column 0, so the test does not depend on which times the builder chose.
            var row = hour.Table.Rows[hour.Table.Rows.Count - 1];
            var v1 = Meter.SPT941_20.ArchiveFields.First(x => x.ArchiveType == ArchiveType.Hour && x.Name == "V1");
            Assert.Equal((double)StandInMeter.ArchiveValue(v1, 0, (DateTime)row[0]), Convert.ToDouble(row["V1"]), 3);
            Assert.Equal(40, ((IntervalArchive)md.archives[ArchiveType.Day]).Table.Rows.Count);
            Assert.Equal(10, ((ServiceArchive)md.archives[ArchiveType.ErrorsLog]).Records.Count);
            // The total's timestamp must be within five minutes of the real clock, not of the
            // fixed now, so totals carry a time near the moment of parsing.
            Assert.True(md.totalTags.Single(x => x.Name == "Q").TimeStamp > DateTime.Now.AddMinutes(-5));
        }

        [Fact]
        public void TwoGroupGalsanor4MFileGivesTotalsAndArchives()
        {
            string diags;
            var md = parse("Д006.AL", MeterFiles.Build(Meter.SPT944, true, "4406"), out diags);

            Assert.True(md != null, diags);
            Assert.Equal("4406", md.info.id);
            // Expected names are every TotalCtr tag once per channel in its ChannelDef range,
            // written as name/channel; a tag with Start 1 and Count 2 gives name/1 and name/2.
            // Both sides are sorted, so the order does not matter but duplicates still do.
            var expected = Meter.SPT944.Tags.All.Where(x => x.Kind == TagKind.TotalCtr)
                .SelectMany(x => Enumerable.Range(x.ChannelDef.Start, x.ChannelDef.Count).Select(ch => x.Name + "/" + ch));
            Assert.Equal(expected.OrderBy(x => x), md.totalTags.Select(x => x.Name + "/" + x.Channel.No).OrderBy(x => x));
            // Every total must be a boxed double, not another numeric type.
            Assert.All(md.totalTags, x => Assert.IsType<double>(x.Value));
            var hour = (IntervalArchive)md.archives[ArchiveType.Hour];
            var row = hour.Table.Rows[hour.Table.Rows.Count - 1];
            var q = Meter.SPT944.ArchiveFields.First(x => x.ArchiveType == ArchiveType.Hour && x.Name == "Q");
            Assert.Equal((double)StandInMeter.ArchiveValue(q, 2, (DateTime)row[0]), Convert.ToDouble(row["ТВ2_Q"]), 3);
            Assert.Equal(40, ((IntervalArchive)md.archives[ArchiveType.Control]).Table.Rows.Count);
        }

        [Fact]
        public void Galsanor6FileGivesParamsArchivesAndTotals()
        {
            string diags;
            var md = parse("Д005.MH", MeterFiles.Build(Meter.SPG761, false, "4205"), out diags);

            Assert.True(md != null, diags);
            Assert.Same(Meter.SPG761, md.meter);
            Assert.Equal("4205", md.info.id);
            // For this .MH file the hour archive must be absent altogether, unlike the packed
            // test, where it is present and empty.
            Assert.False(md.archives.ContainsKey(ArchiveType.Hour));
            var day = (IntervalArchive)md.archives[ArchiveType.Day];
            Assert.Equal(270, day.Table.Rows.Count);
            var t = (DateTime)day.Table.Rows[0][0];
            var v = Meter.SPG761.ArchiveFields.First(x => x.ArchiveType == ArchiveType.Day && x.Name == "V");
            // Day values come back as strings here, so they are parsed with the invariant culture
            // to read a dot as the decimal point on any locale; "V т02" is the column compared
            // with channel 2.
            Assert.Equal((double)StandInMeter.ArchiveValue(v, 2, t), double.Parse((string)day.Table.Rows[0]["V т02"], System.Globalization.CultureInfo.InvariantCulture), 3);
            Assert.Equal(24, ((IntervalArchive)md.archives[ArchiveType.Month]).Table.Rows.Count);
            Assert.Equal(6, md.totalTags.Count);
            Assert.NotEmpty(((ServiceArchive)md.archives[ArchiveType.ErrorsLog]).Records);
        }

        [Fact]
        public void Galsanor4MPacketWithBadCrcIsRejected()
        {
            var m = (Galsanor4)Meter.SPT944;
            // The last two zero bytes are overwritten below with a wrong CRC.
            var pkt = new byte[] { 0x10, 0x01, 0x90, 0x03, 0x00, 0x01, 0x00, 0x72, 0, 0 };
            ushort crc = 0;
            // The CRC covers bytes 1 through 7 (offset 1, count 10 - 3), leaving out the leading
            // byte and the two CRC bytes; the XOR with 0x5555 always changes the result, so the
            // stored value never equals the correct CRC.
            Protocol.CRC16(ref crc, pkt, 1, pkt.Length - 3);
            crc ^= 0x5555;
            // The damaged CRC is stored high byte first.
            pkt[pkt.Length - 2] = (byte)(crc >> 8);
            pkt[pkt.Length - 1] = (byte)crc;
            var header = new byte[64];
            // A 64-byte zero header whose first six bytes are three fixed bytes followed by the
            // meter's three ModelId bytes, placed ahead of the bad packet.
            new byte[] { 0x10, 0xFF, 0x3F, m.ModelId[0], m.ModelId[1], m.ModelId[2] }.CopyTo(header, 0);
            string diags;
            Assert.Null(parse("Д004.MH", header.Concat(pkt).ToArray(), out diags));
            Assert.Contains("ошибка CRC", diags);
        }
    }
}

