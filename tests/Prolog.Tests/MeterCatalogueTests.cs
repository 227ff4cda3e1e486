/*
 * Checks the static meter catalogue without touching the database. Stored type names must resolve
 * back to the same Meter object, and storage and display column names must follow their rules and
 * stay distinct. Parameter snapshots must survive a round trip through a table row, and MtrReadSet
 * letters must match data types. The class has no collection attribute, since it shares no
 * fixture.
 */
using System;
using System.Data;
using System.Linq;
using Galsanor.Meters;
using Galsanor.Utils;
using Prolog;
using Xunit;

namespace Prolog.Tests
{
    public class MeterCatalogueTests
    {
        [Fact]
        public void StoredClassNameFindsTheSameMeter()
        {
            // A type string is "T" plus the model, the same as the meter class's name, and every
            // supported meter must round-trip through it.
            Assert.Same(Meter.SPT941_20, Meter.FromTypeString("TSPT941_20"));
            foreach (var m in Meter.SupportedMeters)
                Assert.Same(m, Meter.FromTypeString(m.GetType().Name));
        }

        [Fact]
        public void StorageColumnsAreDistinctAfterLookAlikeMapping()
        {
            // DbService.PrepareIntervalData keys storage columns by RusStringToStableAlphabet
            foreach (var m in Meter.SupportedMeters)
                foreach (var dt in new[] { MtrDataType.Hour, MtrDataType.Day, MtrDataType.Control, MtrDataType.Totals })
                {
                    // Data types whose archive the meter lacks are skipped; types with no
                    // MtrArchiveType are checked for every meter.
                    if (dt.MtrArchiveType != null && !m.HasArchive(dt.MtrArchiveType))
                        continue;
                    var names = m.GetStorageColumns(dt).Select(x => x.FieldName.RusStringToStableAlphabet()).ToArray();
                    Assert.NotEmpty(names);
                    // After the look-alike mapping, the names must still contain no duplicates.
                    Assert.Equal(names.Length, names.Distinct().Count());
                }
        }

        [Fact]
        public void ColumnsFollowTheFamilyNamingRules()
        {
            var t4 = Meter.SPT943.GetColumns(MtrDataType.Day).Select(x => x.FieldName).ToArray();
            // SPT943 day columns are named with a group prefix and an underscore.
            Assert.Equal("ТВ1_t1", t4[0]);
            Assert.Contains("ТВ2_НС", t4);
            var t6 = Meter.SPT961.GetColumns(MtrDataType.Day).Select(x => x.FieldName).ToArray();
            // SPT961 day columns carry a two-digit channel after a space, and "Q" stops at channel
            // 06.
            Assert.Equal("НС", t6[0]);
            Assert.Contains("t т12", t6);
            Assert.Contains("Q п06", t6);
            Assert.DoesNotContain("Q п07", t6);
        }

        [Fact]
        public void LateParamsOfSpt941_20AreTheLastColumns()
        {
            // DbService upgrade 0->1 appends these columns; snapshots are inserted by position
            var addr = Meter.SPT941_20.getBasicParams().Select(x => x.Address).ToArray();
            // The four newest parameters must come last, since snapshots are inserted by position.
            Assert.Equal(new[] { "AV3", "AM3", "AQ", "AQг" }, addr.Skip(addr.Length - 4));
        }

        [Fact]
        public void SnapshotSurvivesTheParamsTable()
        {
            var ps = new MtrParamsSnapshot(Meter.SPT943);
            var tm = new DateTime(2024, 3, 1, 9, 0, 0);
            foreach (var t in ps)
            {
                t.Value = 2.5f;
                // Only "tх" gets a unit, so the round trip must keep both a unit and a null one.
                t.EU = t.Name == "tх" ? "°C" : null;
                t.TimeStamp = tm;
            }
            Assert.Equal(2, ps.FindTag("ТВ2", "СП").Channel.No);

            // the row as DbService.SelectParamSnapshots hands it over: tm, mHash, address columns
            var table = new DataTable();
            table.Columns.Add("tm", typeof(DateTime));
            table.Columns.Add("mHash", typeof(string));
            var row = table.NewRow();
            row["tm"] = tm;
            foreach (var t in ps)
            {
                table.Columns.Add(t.Address, typeof(string));
                // Each column is named by the tag's address and holds the value and unit combined.
                row[t.Address] = MtrParamsSnapshot.CombineValEU(t);
            }
            var back = new MtrParamsSnapshot(Meter.SPT943, row);

            // Equal hashes after the round trip show that values and units were restored.
            Assert.Equal(ps.CalcHash(), back.CalcHash());
            Assert.Equal(tm, back.Timestamp);
            Assert.Equal("°C", back.FindTag("ТВ1", "tх").EU);
            // A fresh snapshot with no values hashes differently, so the hash depends on the
            // values.
            Assert.NotEqual(ps.CalcHash(), new MtrParamsSnapshot(Meter.SPT943).CalcHash());
        }

        [Fact]
        public void ReadSetLettersMatchArchiveAcronyms()
        {
            // MtrReadSet.ContentsDescription shows Acronym[0] as the letter of the data type
            foreach (var mdt in MtrDataType.All.Where(x => x.MtrArchiveType != null))
                Assert.Equal(mdt.cCode, mdt.Acronym[0]);
            // a meter with a control archive gets no separate totals
            Assert.False(new MtrReadSet(Meter.SPT944, "Т").Contains(MtrDataType.Totals));
            Assert.True(new MtrReadSet(Meter.SPT943, "Т").Contains(MtrDataType.Totals));
        }
    }
}
