/*
 * Reads an ADS-90 archive file (.al or .mh, optionally packed as .alp or .mhp) into a
 * Prolog.MeterData object. The constructor unpacks RLE or GZip content, checks the extension, and
 * splits the bytes into a 64-byte header and a data body. Parse then picks a decoder from a
 * signature at the start of the header. The M4 branch either rebuilds a flash image from the body
 * and reads parameters, totals and archives at fixed addresses (parse4L), or walks a chain of
 * extended M4 packets (parse4M). The L6 branch reads a fixed sequence of SP-bus packets (parse6).
 * Every parser fills the shared field r, which Parse returns, and parse6 also gathers every parsed
 * parameter tag into allTags.
 */
using Galsanor.Comms.Protocols.M4;
using Galsanor.Comms.Protocols.SPBus;
using Galsanor.Meters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Galsanor.ADS
{
    /// <summary>
    /// Decoding state lives in instance fields (r and allTags), so each call of Parse adds to the
    /// same result object.
    /// </summary>
    public class ADSFile
    {
        /// <summary>
        /// Marker byte of the RLE scheme: every run or escaped literal in packed data starts with
        /// it, and the byte after it says how to expand.
        /// </summary>
        private const byte RLE_FLG = 0x04;

        /// <summary>
        /// Size of the fixed header split off the unpacked content; the constructor rejects a file
        /// shorter than this.
        /// </summary>
        private const int ADS_HDR_SIZE = 64;

        /// <summary>
        /// True for .al files and false for .mh; the parsers use it to decide whether hour archive
        /// data is taken from this file.
        /// </summary>
        public readonly bool isAL;

        /// <summary>
        /// First ADS_HDR_SIZE bytes of the unpacked content. Parse compares its leading bytes with
        /// SIGN_M4 and SIGN_L6, parse4 reads the meter type from bytes 3 to 5, and parse6 parses it
        /// as an SP-bus packet.
        /// </summary>
        public byte[] Header;

        /// <summary>
        /// Remainder of the unpacked content after the header; every parse path reads it starting
        /// at offset 0.
        /// </summary>
        public byte[] Data;

        /// <summary>
        /// Lower-cased file name without a directory. After unpacking, the trailing 'p' of a packed
        /// extension is removed, so once the constructor returns the name ends in .al or .mh.
        /// </summary>
        public readonly string filename;

        /// <summary>
        /// Every tag parsed by ProcessTagsPacketToBd in parse6, including tags not found in the
        /// snapshot; parse6 looks up the clock tags (ordinals 60 and 61) here.
        /// </summary>
        private List<DataTag> allTags = new List<DataTag>();

        /// <summary>
        /// Header prefix that routes a file to parse4.
        /// </summary>
        private static readonly byte[] SIGN_M4 = new byte[3] { 0x10, 0xFF, 0x3F };

        /// <summary>
        /// Header prefix that routes a file to parse6.
        /// </summary>
        private static readonly byte[] SIGN_L6 = new byte[7] { 0x10, 0x01, 0x10, 0x1F, 0x03, 0x10, 0x02 };

        /// <summary>
        /// 256 copies of RLE_FLG, used as the source when UnpackRLE writes runs of the flag byte
        /// itself; its length covers any count a single byte can give.
        /// </summary>
        private static readonly byte[] RFA = Enumerable.Repeat(RLE_FLG, 256).ToArray();

        /// <summary>
        /// Result object built up by whichever parser runs and returned by Parse.
        /// </summary>
        Prolog.MeterData r = new Prolog.MeterData();

        /// <summary>
        /// Распаковка RLE-сжатого файла в память
        /// </summary>
        /// <param name="bFile">Байты сжатого файла.</param>
        /// <returns>Байты распакованных данных</returns>
        public static byte[] UnpackRLE(byte[] bFile)
        {
            // Output buffer; the loop appends literal stretches and expanded runs in input order.
            var ms = new MemoryStream();
            var b = 2; // 2 байтами идет заголовок - контрольная сумма данных
            // Used only to spot a flag byte at or next to the end of the input, where no count
            // byte follows.
            var flgLastByte = bFile.Length;

            while (b < bFile.Length)
            {
                var n = bFile.Length - b;
                // Finds the next flag at or after b; every byte between b and the flag is a
                // literal and is copied unchanged.
                var x = Array.IndexOf(bFile, RLE_FLG, b);
                // With no more flags, or with a flag as the very last byte, the rest is copied as
                // is, including that trailing flag.
                if (x < 0 || x == flgLastByte - 1)
                {
                    ms.Write(bFile, b, n);
                    break;
                }
                ms.Write(bFile, b, x - b);
                // The byte after the flag picks the expansion. For example, 0x41 0x04 0x05 gives
                // the literal 0x41 followed by four more 0x41, five in all, and 0x04 0x02 0x0A
                // gives ten 0x04 bytes.
                switch (bFile[x + 1])
                {
                    // Escaped flag: writes one literal 0x04 byte.
                    case 0x00:
                        ms.Write(RFA, 0, 1);
                        b = x + 2;
                        break;
                    // Writes two literal 0x04 bytes.
                    case 0x01:
                        ms.Write(RFA, 0, 2);
                        b = x + 2;
                        break;
                    case 0x02:
                        // If the count byte would lie past the end, two flag bytes are written
                        // instead of reading out of range.
                        if (x == flgLastByte - 2)
                        {
                            ms.Write(RFA, 0, 2);
                            b = x + 2;
                        }
                        else
                        {
                            // The third byte gives how many flag bytes to write, from 0 to 255, a
                            // range RFA always covers.
                            ms.Write(RFA, 0, bFile[x + 2]);
                            b = x + 3;
                        }
                        break;
                    default:
                        // Any other code repeats the input byte just before the flag, code minus
                        // one more times.
                        var value = bFile[x - 1];
                        var count = bFile[x + 1] - 1;
                        ms.Write(Enumerable.Repeat(value, count).ToArray(), 0, count);
                        b = x + 2;
                        break;
                }
            }
            // Returns only the expanded body; the two header bytes skipped at the start are not
            // part of the output.
            var r = ms.ToArray();
            ms.Close();
            return r;
        }

        /// <summary>
        /// Класс-контейнер для данных архива .AL/.MH (формат АДС-90).
        /// </summary>
        public ADSFile(string FileName, byte[] fileContent)
        {
            // Lower-casing lets the extension checks below accept names in any case.
            this.filename = Path.GetFileName(FileName).ToLower();
            if (filename.EndsWith(".alp") || filename.EndsWith(".mhp"))
            {
                // A packed file needs at least the two bytes that identify the packing method.
                if (fileContent.Length < 2)
                    throw new Exception("некорректная длина файла");
                // The packing method is chosen by the first two bytes: 0x00 0x04 selects
                // UnpackRLE, the GZip magic 0x1F 0x8B selects GZipStream, and anything else is
                // rejected.
                if (fileContent[0] == 0 && fileContent[1] == 0x04)
                    fileContent = UnpackRLE(fileContent);
                else if (fileContent[0] == 0x1F && fileContent[1] == 0x8B)
                    using (var unpacker = new GZipStream(new MemoryStream(fileContent), CompressionMode.Decompress))
                    {
                        var ms = new MemoryStream();
                        unpacker.CopyTo(ms);
                        fileContent = ms.ToArray();
                        unpacker.Close();
                        ms.Close();
                    }
                else
                    throw new Exception("неподдерживаемый метод сжатия файла");
                // Drops the trailing 'p' so the type checks below see the unpacked extension; for
                // example "meter.alp" becomes "meter.al".
                this.filename = this.filename.Substring(0, this.filename.Length - 1);
            }
            // Only .al and .mh are valid at this point, whether or not the input was packed.
            if (!filename.EndsWith(".al") && !filename.EndsWith(".mh"))
                throw new Exception("неподдерживаемый тип файла: " + FileName);
            this.isAL = filename.EndsWith(".al");
            if (fileContent.Length < ADS_HDR_SIZE)
                throw new Exception("некорректная длина файла");
            // Splits the content into the fixed-size header and the data body that follows it.
            this.Header = fileContent.Take(ADS_HDR_SIZE).ToArray();
            this.Data = new byte[fileContent.Length - ADS_HDR_SIZE];
            Array.Copy(fileContent, ADS_HDR_SIZE, Data, 0, Data.Length);
        }

        /// <summary>
        /// Entry point. It selects the decoder by header signature and turns any exception from it
        /// into a diagnostic string (type, message and stack trace) with a null result. On success
        /// diags is "OK" and r is returned.
        /// </summary>
        public Prolog.MeterData Parse(out string diags)
        {
            try
            {
                // SIGN_M4 is checked first; a header that matches neither prefix fails with the
                // message asking for a collector software update.
                if (SIGN_M4.SequenceEqual(Header.Take(SIGN_M4.Length)))
                    parse4();
                else if (SIGN_L6.SequenceEqual(Header.Take(SIGN_L6.Length)))
                    parse6();
                else
                    throw new Exception("отсутствует идентификатор прибора в заголовке файла АДС90. Обновите ПО накопителя.");
            }
            catch (Exception e)
            {
                diags = e.GetType().Name + ":\"" + e.Message + "\"\r\n" + e.StackTrace;
                return null;
            }
            diags = "OK";
            return r;
        }

        private void parse4()
        {
            // The meter type comes from header bytes 3 to 5. Only the two families handled below
            // are decoded; any other type leaves r with just the meter set.
            r.meter = Galsanor4.MeterTypeFromResponse(Header[3], Header[4], Header[5]);
            if (r.meter is Galsanor4L)
                parse4L();
            else if (r.meter is Galsanor4M)
                parse4M();
        }

        /// <summary>
        /// Decodes an M4 image for the L family. The body is laid out as a flash memory map, and
        /// parameters, archives, totals and logs are read from fixed addresses in it.
        /// </summary>
        private void parse4L()
        {
            var galsanor4L = r.meter as Galsanor4L;
            if (!galsanor4L.SupportedByProlog4)
                throw new Exception($"прибор {galsanor4L.Caption} не поддерживается");

            // The hardware revision is read from the raw body before layout, because the layout
            // itself depends on it.
            r.info.hwRev = galsanor4L.getHwRevFromImage(Data);

            // The body stores the flash ranges back to back in list order, and each one is copied
            // to its Start address. For example, ranges (0,100) and (512,200) give a 712-byte
            // image: body bytes 0-99 go to 0-99 and body bytes 100-299 go to 512-711.
            var flashRanges = galsanor4L.getAdsFileLayout(isAL, r.info.hwRev);
            var flashData = new byte[flashRanges.Max(x => x.Start + x.Length)];
            // Any address not covered by a range reads as 0xFF.
            for (int i = 0; i < flashData.Length; i++) flashData[i] = 0xFF;
            int j = 0;
            foreach (var flashRange in flashRanges)
            {
                try
                {
                    // A body shorter than the layout makes Array.Copy throw ArgumentException,
                    // which is reported as a file length error.
                    Array.Copy(Data, j, flashData, flashRange.Start, flashRange.Length);
                }
                catch (ArgumentException)
                {
                    throw new Exception("некорректная длина файла");
                }
                // j tracks the read position in the body.
                j += flashRange.Length;
            }

            // сначала всегда обрабатываем общие параметры

            var gTagDefs = galsanor4L.Tags.All
                .Where(x => x.Kind == TagKind.Parameter && x.ChannelDef.Prefix == "ОБЩ")
                .ToArray();
            // Each entry pairs a channel number (0 for the common group) with the tag definitions
            // to read for it.
            var ptrnsTags = new List<Tuple<int, DataTagDef[]>>();
            ptrnsTags.Add(new Tuple<int, DataTagDef[]>(0, gTagDefs));

            // затем обрабатываем параметры ТВ
            if (galsanor4L.MaxGroups == 2)
            {
                var pTagDefs = galsanor4L.Tags.All
                .Where(x => x.Kind == TagKind.Parameter && x.ChannelDef.Prefix == "ТВ")
                .ToArray();
                // The same ТВ definitions serve channels 1 and 2; the channel decides the storage
                // slot further down.
                for (int chnNo = 1; chnNo <= galsanor4L.MaxGroups; chnNo++)
                    ptrnsTags.Add(new Tuple<int, DataTagDef[]>(chnNo, pTagDefs));
            }

            // Snapshot of all parameter tags for this meter; values read from the image are
            // written into its tags.
            r.bd = new Prolog.MtrParamsSnapshot(r.meter);
            // Holds the СП parameter once it has been read. SPG741 tags with a negative address
            // need it, so СП must come before any of them or spValue.Value throws.
            byte? spValue = null;
            foreach (var pT in ptrnsTags)
            {
                foreach (var tDef in pT.Item2)
                {
                    // Definitions with a negative ordinal have no slot in the parameter area.
                    if (tDef.Ordinal < 0)
                        continue;

                    var chn = pT.Item1;
                    string chnName = chn == 0 ? "ОБЩ" : "ТВ" + chn;
                    var pTag = r.bd.FindTag(chnName, tDef.Key);
                    if (pTag == null)
                        throw new Exception($"тег {tDef.Key} не найден в списке настроечных параметров");

                    var fieldOffset = tDef.Ordinal;
                    // Channel 2 parameters sit 50 slots after the channel 1 ones.
                    if (pTag.Channel.No == 2)
                        fieldOffset += 50;

                    if (galsanor4L == Meter.SPG741)
                    {
                        var addr = (tDef as TagDef4L).address;
                        // A negative address marks a parameter whose slot depends on the СП value;
                        // when no mapping exists for that value, the tag is left unset.
                        if (addr < 0 && addr != null)
                        {
                            var ord = TSPG741.GetMappedDBParamOrdinal(pTag.FieldName, spValue.Value);
                            if (!ord.HasValue)
                                continue;
                            else
                                fieldOffset = ord.Value;
                        }
                    }
                    // Parameter slots are float-sized and start at byte 512 of the image; for
                    // example, ordinal 10 on channel 2 is read 60 slots past 512.
                    var offs = 512 + fieldOffset * Galsanor4L.SizeOf(Galsanor4L.BinaryType.Float);
                    pTag.Value = Galsanor4L.GetValue((pTag.def as TagDef4L).internalType, flashData, offs, out pTag.Oper);
                    pTag.EU = ""; // в байтах из накопителя нет EU
                    // Keeps СП for the address mapping of later tags.
                    if (galsanor4L is TSPG741 && pTag.FieldName == "СП")
                        spValue = Convert.ToByte(pTag.Value);
                }

            }

            // Important tags are filled from the snapshot before the archives are read, because
            // fillInfo4 sets rd and rh, which the archive time decoding uses.
            var vipTags = fillVipTags4(galsanor4L, r.bd.ToArray());
            fillInfo4(vipTags);
            // Units lookup built from the units setting; archive columns, totals and parameters
            // all take their EU from it.
            var euDict = galsanor4L.BuildEUDict(vipTags[ImportantTag.EngUnits]);

            // Latest hour record time found; it becomes the time stamp of totals and parameters.
            var lastHrRecord = DateTime.MinValue;
            foreach (var arType in new[] { ArchiveType.Hour, ArchiveType.Day, ArchiveType.Month })
            {
                // Selects the archive layout variant. SPT942 at revision 4, or any meter at
                // revision 6, uses the definitions flagged poorMans942, and Single requires
                // exactly one matching definition per type.
                var poorMans942 = (galsanor4L == Meter.SPT942 && r.info.hwRev == "4") || r.info.hwRev == "6";
                var arDef = galsanor4L.Archives.Single(x => x.ArchiveType == arType
                    && (x as ArchiveDef4L).poorMans942 == poorMans942) as ArchiveDef4L;
                createIntervalArchive4(galsanor4L, euDict, arType, arDef, out var iA, out var archFldArr);
                r.archives[arType] = iA;

                var archFields = archFldArr.Cast<ArchiveFieldDef4L>().ToArray();

                for (int channel = 0; channel < arDef.ChannelDef.Count; channel++)
                {
                    // Channel block 2 has its own header and record areas; every other block uses
                    // the primary addresses.
                    var hrBlockNo = arDef.ChannelDef.Start + channel;
                    var addrHdr = hrBlockNo == 2 ? arDef.HeadersAddr2.Value : arDef.HeadersAddr.Value;
                    var addrRec = hrBlockNo == 2 ? arDef.RecordsAddr2.Value : arDef.RecordsAddr;
                    for (int rno = 0; rno < arDef.Capacity; rno++)
                    {
                        // Each record slot has a 4-byte header in the header area that yields its
                        // time; null or MinValue marks an empty slot.
                        var recTime = Galsanor4L.syncHeaderToDatetime(arType, r.info.rd.Value, r.info.rh.Value, flashData, addrHdr + rno * 4);
                        if (recTime != null && recTime.Value != DateTime.MinValue)
                        {
                            // The latest hour time is tracked even for .mh files, before their
                            // hour records are skipped, so the device time is known in both file
                            // types.
                            if (arType == ArchiveType.Hour && recTime.Value > lastHrRecord) lastHrRecord = recTime.Value;
                            if (arType == ArchiveType.Hour && isAL == false) continue; //hr archives are duplicated in .al, .AL is preferred

                            // Rows are keyed by record time, so all channels of one interval share
                            // a single row.
                            var insPos = iA.Table.Rows.Find(recTime.Value);
                            if (insPos == null)
                                insPos = iA.Table.Rows.Add(recTime.Value);
                            // ItemArray returns a copy, so the values are written into it and then
                            // assigned back.
                            var record = insPos.ItemArray;
                            var offs = addrRec + rno * arDef.RecordSize;
                            // Column 0 holds the time, and each channel takes a contiguous group
                            // of columns. With 3 fields, channel index 1, field 2 goes to column 1
                            // + 3 + 2 = 6.
                            for (int fld = 0; fld < archFields.Length; fld++)
                                record[1 + channel * archFields.Length + fld] =
                                    Galsanor4L.GetValue(archFields[fld].InternalType, flashData, offs + archFields[fld].FieldOffset);
                            insPos.ItemArray = record;
                        }
                    }
                }

            }
            // Without an hour record there is no time stamp for totals and parameters, so the
            // whole parse fails.
            if (lastHrRecord == DateTime.MinValue)
                throw new Exception("отсутствуют записи часового архива - невозможно определить время прибора");

            var ctrTagDefs = galsanor4L.Tags.All
                .Where(x => x.Kind == TagKind.TotalCtr)
                .Cast<TagDef4L>()
                .ToArray();
            r.totalTags = new List<DataTag>();
            // Creates one total tag per channel of each counter definition; channel 2 is read at
            // the counter address plus its channel offset.
            foreach (var tag in ctrTagDefs)
                for (int channel = tag.ChannelDef.Start; channel < tag.ChannelDef.Start + tag.ChannelDef.Count; channel++)
                {
                    var ptag = new DataTag(tag, channel)
                    {
                        Value = Galsanor4L.GetValue(tag.internalType, flashData, tag.address.Value + (channel == 2 ? tag.channelOffset.Value : 0)),
                        TimeStamp = lastHrRecord,
                        EU = Galsanor4.getEU(euDict, tag.Units)
                    };
                    r.totalTags.Add(ptag);
                }

            // Parameters get the same time stamp, and their units now that euDict exists.
            foreach (var pt in r.bd)
            {
                pt.TimeStamp = lastHrRecord;
                pt.EU = Galsanor4.getEU(euDict, (pt.def as TagDef4L).Units);
            }

            // Service logs are optional for this family: a log type the meter does not define is
            // skipped.
            foreach (var arType in new[] { ArchiveType.ErrorsLog, ArchiveType.ParamsLog })
            {
                var arDef = galsanor4L.Archives.SingleOrDefault(x => x.ArchiveType == arType) as ArchiveDef4L;
                if (arDef != null)
                {
                    var sA = new ServiceArchive(galsanor4L, arType);
                    r.archives[arType] = sA;
                    for (int i = 0; i < arDef.ChannelDef.Count; i++)
                    {
                        var hrBlockNo = arDef.ChannelDef.Start + i;
                        var addrRec = hrBlockNo == 2 ? arDef.RecordsAddr2.Value : arDef.RecordsAddr;

                        for (int rno = 0; rno < arDef.Capacity; rno++)
                        {
                            var offs = addrRec + rno * arDef.RecordSize;
                            // The record time is at the record start; an empty or MinValue time
                            // marks an unused slot.
                            var tm = (DateTime?)Galsanor4L.GetValue(Galsanor4L.BinaryType.Time, flashData, offs);
                            if (tm != null && tm.Value != DateTime.MinValue)
                            {
                                string ev;
                                string descr = null;
                                if (arType == ArchiveType.ErrorsLog)
                                {
                                    // Error log entries also get a text description from the meter
                                    // definition; params log entries have none.
                                    ev = Convert.ToString(Galsanor4L.GetValue(Galsanor4L.BinaryType.NSRecord, flashData, offs));
                                    descr = galsanor4L.GetNSDescription(ev);
                                }
                                else
                                {
                                    ev = Convert.ToString(Galsanor4L.GetValue(Galsanor4L.BinaryType.ParamsLogRecord, flashData, offs));
                                }
                                // When there is more than one channel block, the event is prefixed
                                // with the block number, as in "2-" followed by the event text.
                                if (arDef.ChannelDef.Count > 1)
                                    ev = hrBlockNo + "-" + ev;
                                var sR = new ServiceRecord()
                                {
                                    tm = tm.Value,
                                    @event = ev,
                                    description = descr
                                };
                                sA.Records.Add(sR);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Key for grouping M4 packets: it packs a channel and a block id into one integer as
        /// channel * 100 + id. For example, channel 2 with HourArchive (4) gives 204, and 204 / 100
        /// = 2 and 204 % 100 = 4 recover them. Packet ids are used as they are, so an id of 200
        /// reads as channel 2, block Params.
        /// </summary>
        internal class M4DataBlock
        {
            private readonly int pktId;

            internal int channel => pktId / 100;

            internal M4BlockID id => (M4BlockID)(byte)(pktId % 100);

            internal M4DataBlock(int packetID)
            {
                this.pktId = packetID;
            }

            internal M4DataBlock(int channel, M4BlockID bid)
            {
                this.pktId = channel * 100 + (byte)bid;
            }

            public override string ToString()
            {
                return $"ch{channel} {id}";
            }

            /// <summary>
            /// Compares by the packed value, so two instances for the same channel and block find
            /// the same dictionary entry.
            /// </summary>
            internal class EqCmp : EqualityComparer<M4DataBlock>
            {
                public override bool Equals(M4DataBlock x, M4DataBlock y)
                {
                    return x.pktId == y.pktId;
                }

                public override int GetHashCode(M4DataBlock obj)
                {
                    return obj.pktId;
                }
            }
        }

        /// <summary>
        /// Block numbers as used in the packet id. The values run from 0 (Params) to 9
        /// (ControlArchive) in declaration order, which keeps them below 100 for the channel
        /// packing.
        /// </summary>
        internal enum M4BlockID : byte
        {
            Params = 0,
            Params742K1,
            Params742K2,
            STotals,
            HourArchive,
            DayArchive,
            MonthArchive,
            ParamsLog,
            NSLog,
            ControlArchive
        };

        /// <summary>
        /// Reads one extended M4 packet starting at offset and advances offset past it; it returns
        /// null when offset is exactly at the end. Layout: start byte, NT, protocol byte, ID,
        /// attributes, 2-byte length, function code, data, 2-byte check.
        /// </summary>
        private M4Packet memReadPkt4M(byte[] buf, ref int offset)
        {
            var len = buf.Length - offset;
            if (len == 0)
                return null;
            // 8 bytes is the fixed part, up to and including the function code.
            if (len < 8)
                throw new Exception("длина пакета меньше требуемой");
            if (buf[offset] != 0x10)
                throw new Exception("ошибка заголовка пакета");
            var r = new M4Packet();
            r.NT = buf[offset + 1];
            if (buf[offset + 2] != 0x90)
                throw new Exception("ошибка: пакет не в формате расширенного протокола");
            r.Extended = true;
            r.ID = buf[offset + 3];
            r.Attributes = buf[offset + 4];
            // The length counts the function code plus the data bytes, so it is at least 1. For
            // example, dl = 5 gives a 14-byte packet: 7 header bytes, the code and 4 data bytes,
            // and 2 check bytes.
            var dl = BitConverter.ToUInt16(buf, offset + 5);
            if (dl < 1)
                throw new Exception("ошибка длины пакета по адресу " + offset);
            r.FunctionCode = (M4Opcode)buf[offset + 7];

            var remPktLen = 7 + dl + 2;
            if (len < remPktLen)
                throw new Exception("недостаточно данных в буфере");

            r.Data = new byte[dl - 1];
            Array.Copy(buf, offset + 8, r.Data, 0, r.Data.Length);
            // The check value is stored high byte first.
            r.Check = (ushort)((buf[offset + remPktLen - 2] << 8) | buf[offset + remPktLen - 1]);
            ushort checkCmd = 0;
            // CRC16 runs over everything after the start byte up to the check value (remPktLen - 3
            // bytes), and the result must match.
            Comms.Protocols.Protocol.CRC16(ref checkCmd, buf, offset + 1, remPktLen - 3);
            if (checkCmd != r.Check)
                throw new Exception("ошибка CRC: пакет по адресу " + offset);
            // Offset moves only after a fully valid packet; any error throws before it changes.
            offset += remPktLen;
            return r;
        }

        /// <summary>
        /// Decodes an M4 file for the M family, whose body is a chain of extended packets. Tag
        /// packets and archive packets are grouped by block, then the groups are turned into
        /// parameters, totals, interval archives and service logs.
        /// </summary>
        private void parse4M()
        {
            var mtr = r.meter as Galsanor4M;
            r.info.hwRev = "";
            var offs = 0;
            // Packets of the same block arrive in several parts; their values are appended in file
            // order.
            var tSeries = new Dictionary<M4DataBlock, List<Object>>(new M4DataBlock.EqCmp());
            var aSeries = new Dictionary<M4DataBlock, List<M4ArchiveRecord>>(new M4DataBlock.EqCmp());

            while (offs < this.Data.Length)
            {
                var pkt = memReadPkt4M(Data, ref offs);
                // For SPG742, ids 1 and 2 become 100 and 200, so those blocks are keyed as the
                // parameter blocks of channels 1 and 2.
                if (mtr == Meter.SPG742)
                {
                    if (pkt.ID == 1 || pkt.ID == 2)
                        pkt.ID *= 100;
                }
                var blkId = new M4DataBlock(pkt.ID);
                if (pkt.FunctionCode == M4Opcode.ReadTags)
                {
                    if (!tSeries.TryGetValue(blkId, out var s))
                    {
                        s = new List<Object>();
                        tSeries.Add(blkId, s);
                    }
                    var lst = M4Protocol.parseM4TagsPacket(pkt, out var unknown);
                    s.AddRange(lst);
                }
                else if (pkt.FunctionCode == M4Opcode.ReadArchive)
                {
                    if (!aSeries.TryGetValue(blkId, out var s))
                    {
                        s = new List<M4ArchiveRecord>();
                        aSeries.Add(blkId, s);
                    }
                    var lst = M4Protocol.parseArchivePacket(pkt, out var dataOk);
                    s.AddRange(lst);
                }
            }
            // The channel 0 totals block must exist, or the indexer throws. Its second and third
            // values are combined into the meter time used as the time stamp, and its first three
            // values are removed so the rest lines up with the totals tag ordinals in
            // processM4tagBlocks.
            var timeData = tSeries[new M4DataBlock(0, M4BlockID.STotals)];
            var lastRecord = Galsanor4.CombineDateTime(timeData[2].ToString(), timeData[1].ToString());
            timeData.RemoveRange(0, 3);

            // Info and the units lookup come from the parameters, so parameters are processed
            // before totals and archives.
            var paramTags = processM4tagBlocks(tSeries, M4BlockID.Params, TagKind.Parameter);
            var vipTags = fillVipTags4(mtr, paramTags);
            fillInfo4(vipTags);
            var euDict = mtr.BuildEUDict(vipTags[ImportantTag.EngUnits]);

            r.bd = new Prolog.MtrParamsSnapshot(mtr);
            foreach (var pT in paramTags)
            {
                // Every parsed parameter must exist in the snapshot, otherwise the parse fails.
                var pTag = r.bd.FindTag(pT.Channel.Name, pT.def.Key);
                if (pTag != null)
                {
                    pTag.TimeStamp = lastRecord;
                    pTag.Value = pT.Value;
                    pTag.EU = Galsanor4.getEU(euDict, (pT.def as TagDef4M).Units);
                }
                else
                    throw new Exception($"tag {pT.Address} not found in meter params list");
            }

            var totalsTags = processM4tagBlocks(tSeries, M4BlockID.STotals, TagKind.TotalCtr);
            foreach (var pT in totalsTags)
            {
                pT.TimeStamp = lastRecord;
                pT.EU = Galsanor4.getEU(euDict, (pT.def as TagDef4M).Units);
            }

            r.totalTags = new List<DataTag>();
            r.totalTags.AddRange(totalsTags);

            // archTypes and arcTypesTr are parallel arrays: the block id to look up and the
            // archive type it fills.
            var archTypes = new[] {
                M4BlockID.HourArchive,
                M4BlockID.DayArchive,
                M4BlockID.MonthArchive,
                M4BlockID.ControlArchive
            };
            var arcTypesTr = new[] {
                ArchiveType.Hour,
                ArchiveType.Day,
                ArchiveType.Month,
                ArchiveType.Control
            };
            for (int i = 0; i < archTypes.Length; i++)
            {
                var arType = arcTypesTr[i];
                var arDef = mtr.Archives.SingleOrDefault(x => x.ArchiveType == arType);
                // Archives the meter does not define are skipped, and the hour archive is read
                // only from .al files.
                if (arDef == null)
                    continue;
                if (arType == ArchiveType.Hour && isAL == false)
                    continue;

                var blockId = archTypes[i];
                createIntervalArchive4(mtr, euDict, arType, arDef, out var iA, out var aFlds);
                r.archives[arType] = iA;

                var hrBlockNo = arDef.ChannelDef.Start;
                for (int channel = hrBlockNo, count = arDef.ChannelDef.Count; channel < hrBlockNo + count; channel++)
                {
                    if (aSeries.TryGetValue(new M4DataBlock(channel, blockId), out var rS))
                    {
                        foreach (var aR in rS)
                        {
                            var recTime = aR.dt;
                            // Records without an absolute time are placed by their interval mark.
                            // Non-hour records are shifted by the report hour, and month records
                            // also by the report day; for example, with rh = 10 a day mark at
                            // midnight becomes 10:00.
                            if (recTime == DateTime.MinValue)
                            {
                                recTime = aR.intervalMark;
                                if (iA.ArchiveType != ArchiveType.Hour)
                                    recTime = recTime.AddHours(r.info.rh.Value);
                                if (iA.ArchiveType == ArchiveType.Month)
                                    recTime = recTime.AddDays(r.info.rd.Value);
                            }
                            var insPos = iA.Table.Rows.Find(recTime);
                            if (insPos == null)
                                insPos = iA.Table.Rows.Add(recTime);
                            var record = insPos.ItemArray;
                            // Values land after the time column, in the column group of this
                            // channel counted from the archive's first channel.
                            Array.Copy(aR.values, 0, record, 1 + (channel - hrBlockNo) * aFlds.Length, aR.values.Length);
                            insPos.ItemArray = record;
                        }
                    }
                }
            }

            // The two logs use the same parallel-array scheme; Single requires the meter to define
            // both.
            archTypes = new[] { M4BlockID.NSLog, M4BlockID.ParamsLog };
            arcTypesTr = new[] { ArchiveType.ErrorsLog, ArchiveType.ParamsLog };
            for (int i = 0; i < archTypes.Length; i++)
            {
                var arType = arcTypesTr[i];
                var blockId = archTypes[i];
                var sA = new ServiceArchive(mtr, arType);
                r.archives[arType] = sA;

                var arDef = mtr.Archives.Single(x => x.ArchiveType == arType);
                var hrBlockNo = arDef.ChannelDef.Start;
                for (int channel = hrBlockNo, count = arDef.ChannelDef.Count; channel < hrBlockNo + count; channel++)
                {
                    if (aSeries.TryGetValue(new M4DataBlock(channel, blockId), out var rS))
                    {
                        foreach (var aR in rS)
                        {
                            var sR = M4Protocol.archiveRecToServiceRec(mtr, arType, channel, aR);
                            sA.Records.Add(sR);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds an empty interval archive whose columns follow the layout both M4 parsers index
        /// into. For each channel in order there is one column per field of this archive type,
        /// after the first column that the parsers fill with the time. Channel 0 columns carry the
        /// plain field name and others a ТВn_ prefix, so Start = 1, Count = 2 and fields A, B give
        /// ТВ1_A, ТВ1_B, ТВ2_A, ТВ2_B. Each column keeps its ArchiveField, with units from euDict,
        /// in its extended properties.
        /// </summary>
        private static void createIntervalArchive4(Galsanor4 mtr, Dictionary<string, string> euDict,
            ArchiveType arType, ArchiveDef arDef, out IntervalArchive ia, out ArchiveFieldDef4[] afs)
        {
            ia = new IntervalArchive(mtr, arType);
            afs = mtr.ArchiveFields
                .Where(x => x.ArchiveType == arType)
                .Cast<ArchiveFieldDef4>()
                .ToArray();
            int hrBlockNo = arDef.ChannelDef.Start;
            for (int channel = hrBlockNo, count = arDef.ChannelDef.Count; channel < hrBlockNo + count; channel++)
            {
                string chnPrefix = channel == 0 ? "" : $"ТВ{channel}_";
                foreach (ArchiveFieldDef4 aFDef in afs)
                {
                    var dc = ia.Table.Columns.Add(chnPrefix + aFDef.Name, aFDef.ElementType);
                    var aFld = new ArchiveField(aFDef, channel);
                    aFld.EU = Galsanor4.getEU(euDict, aFDef.Units);
                    dc.ExtendedProperties[Archive.FLD_EXTPROP_KEY] = aFld;
                }
            }
        }

        /// <summary>
        /// Copies identity, network address, report day and report hour from the first tag of each
        /// important kind into r.info; these four keys must be present or the indexer throws. A
        /// model value, when present and not null, replaces hwRev.
        /// </summary>
        private void fillInfo4(Dictionary<ImportantTag, DataTag[]> vipTags)
        {
            r.info.id = vipTags[ImportantTag.Ident][0].Value.ToString();
            r.info.nt = Convert.ToByte(vipTags[ImportantTag.NetAddr][0].Value);
            r.info.rd = Convert.ToByte(vipTags[ImportantTag.RDay][0].Value);
            r.info.rh = Convert.ToByte(vipTags[ImportantTag.RHour][0].Value);
            if (vipTags.ContainsKey(ImportantTag.Model))
            {
                var x = vipTags[ImportantTag.Model][0];
                if (x.Value != null)
                    //ремарка: HwRev в адсах и в базе задается как string[1], хотя протокол предусматривает числа
                    r.info.hwRev = Convert.ToString(x.Value);
            }
        }

        /// <summary>
        /// Takes the meter's well-known tags and sets each one's value from the parameter tag with
        /// the same channel number and ordinal; tags without a match keep the value they had.
        /// Returns the dictionary it modified.
        /// </summary>
        private static Dictionary<ImportantTag, DataTag[]> fillVipTags4(Galsanor4 mtr, DataTag[] parTags)
        {
            var vTags = mtr.GetWellKnownTags();
            foreach (var tags in vTags.Values)
                for (int i = 0; i < tags.Length; i++)
                {
                    var tag = tags[i];
                    var parTag = parTags.FirstOrDefault(x => x.Channel.No == tag.Channel.No && x.Ordinal == tag.Ordinal);
                    if (parTag != null) tags[i].Value = parTag.Value;
                }
            return vTags;
        }

        /// <summary>
        /// Turns the value lists of one block type, for channels 0 to 2, into DataTags. Values are
        /// positional: the i-th value belongs to the definition with ordinal firstOrd + i, where
        /// firstOrd is the smallest ordinal among the channel's definitions.
        /// </summary>
        private DataTag[] processM4tagBlocks(Dictionary<M4DataBlock, List<object>> tagsSeries, M4BlockID blkId, TagKind tagKind)
        {
            var lstT = new List<DataTag>();
            for (int ch = 0; ch <= 2; ch++)
            {
                if (tagsSeries.TryGetValue(new M4DataBlock(ch, blkId), out var pS))
                {
                    DataTagDef[] chTagDefs = null;
                    // SPG742 parameter definitions are chosen by ordinal / 100000, so the block
                    // number is encoded in the ordinal; its other kinds take all definitions.
                    // Other meters choose by channel start: 0 for the common block, 1 for channels
                    // 1 and 2.
                    if (r.meter == Galsanor.Meters.Meter.SPG742)
                    {
                        // в 740-й из файла адсов читаем сразу 3 блока параметров - [0], [100] и [200]
                        // поэтому берем из БД соответствующие поля
                        if (tagKind == TagKind.Parameter)
                            chTagDefs = r.meter.Tags.All
                                .Where(x => x.Kind == tagKind && x.Ordinal / 100000 == ch)
                                .ToArray();
                        else
                            chTagDefs = r.meter.Tags.All
                                .Where(x => x.Kind == tagKind)
                                .ToArray();
                    }
                    else
                        chTagDefs = r.meter.Tags.All
                            .Where(x => x.Kind == tagKind && x.ChannelDef.Start == (ch == 0 ? 0 : 1))
                            .ToArray();

                    // Ordinals must be unique within the set, because Add throws on a duplicate,
                    // and the set must not be empty, or Min throws.
                    var chOrdDefs = new Dictionary<int, DataTagDef>();
                    foreach (var tag in chTagDefs)
                        chOrdDefs.Add(tag.Ordinal, tag);
                    var firstOrd = chOrdDefs.Keys.Min();

                    // см. коммент выше
                    var _ch = r.meter == Galsanor.Meters.Meter.SPG742 ? 0 : ch;

                    // Positions with no definition are dropped. For example, ordinals 5, 6 and 8
                    // with four values keep values 0, 1 and 3; the value at the position of 7 is
                    // skipped.
                    for (int i = 0; i < pS.Count; i++)
                    {
                        DataTagDef chTagDef;
                        var ord = firstOrd + i;
                        if (chOrdDefs.TryGetValue(ord, out chTagDef))
                        {
                            var pTag = new DataTag(chTagDef, _ch);
                            pTag.Value = pS[i];
                            lstT.Add(pTag);
                        }
                    }
                }
            }
            return lstT.ToArray();
        }

        /// <summary>
        /// Parses the next tags packet and copies value, units and time stamp into the snapshot
        /// tags matched by channel name and address. All parsed tags, matched or not, are appended
        /// to allTags.
        /// </summary>
        private void ProcessTagsPacketToBd(ref int offset)
        {
            var pTags = parseTagsPacket6(ref offset);

            foreach (var pt in pTags)
            {
                var tag = r.bd.FindTag(pt.Channel.Name, pt.Address);
                if (tag != null)
                {
                    tag.Value = pt.Value;
                    tag.EU = pt.EU;
                    tag.TimeStamp = pt.TimeStamp;
                }
            }
            allTags.AddRange(pTags);
        }

        /// <summary>
        /// Decodes an SP-bus file. The header holds a packet whose second record carries the
        /// version text that sets the meter and hwRev. The body is a fixed sequence of packets read
        /// through one running offset, so the calls below must follow the file order.
        /// </summary>
        private void parse6()
        {
            var Pkt = SPBusPacket.Parse(Header, 0);
            var Ver = Pkt.Records[1].Fields[0];
            r.meter = SPBusProtocol.MeterTypeFromResponse(Ver, out r.info.hwRev);
            // True for G-kind meters other than Galsanor6N; their files carry one more interval
            // archive after the day archive.
            var metrKindG2 = !(r.meter is Galsanor6N) && r.meter.MeasureKind == MeasureKind.G;

            var offs = 0;
            // The hour archive is present only in .al files.
            if (isAL)
                r.archives[ArchiveType.Hour] = parseSyncArchive6(ref offs);

            r.archives[ArchiveType.Day] = parseSyncArchive6(ref offs);

            if (metrKindG2)
            {
                // Parsed only to move the offset past it; the result is not stored.
                parseSyncArchive6(ref offs);
            }

            r.archives[ArchiveType.Month] = parseSyncArchive6(ref offs);

            // журналы регистрации параметров
            r.archives[ArchiveType.ParamsLog] = parseServiceArchive6(ref offs);

            // журнал регистрации питания
            r.archives[ArchiveType.PowerLog] = parseServiceArchive6(ref offs);

            // журнал регистрации событий
            r.archives[ArchiveType.ErrorsLog] = parseServiceArchive6(ref offs);


            // The snapshot must exist before the two parameter packets are applied to it.
            r.bd = new Prolog.MtrParamsSnapshot(r.meter);

            ProcessTagsPacketToBd(ref offs);
            ProcessTagsPacketToBd(ref offs);

            r.totalTags = new List<DataTag>();
            // Totals come as two runs of four packets each.
            for (int i = 0; i < 4; i++)
                r.totalTags.AddRange(parseTagsPacket6(ref offs));
            for (int i = 0; i < 4; i++)
                r.totalTags.AddRange(parseTagsPacket6(ref offs));

            if (offs < Data.Length)
            {
                // Peeks at the next packet without moving offs. A 6-record packet with "301" in
                // field 1 of its first record starts an optional extra group, which is then parsed
                // from the same position.
                Pkt = SPBusPacket.Parse(Data, offs);
                if (Pkt.Records.Count == 6 && Pkt.Records[0].Fields[1] == "301")
                {
                    ProcessTagsPacketToBd(ref offs);
                    for (int i = 0; i < 4; i++)
                        r.totalTags.AddRange(parseTagsPacket6(ref offs));
                    for (int i = 0; i < 4; i++)
                        r.totalTags.AddRange(parseTagsPacket6(ref offs));
                    ProcessTagsPacketToBd(ref offs);
                }
            }

            // Single requires exactly one tag with each of ordinals 60 and 61 among all parsed
            // tags; their values are joined with "/" into the meter time used as the time stamp.
            var timeTags = allTags.Single(x => x.Ordinal == 60);
            var dTags = allTags.Single(x => x.Ordinal == 61);
            var lastRecord = Galsanor6.TimeStringToDateTime(timeTags.Value?.ToString() + "/" + dTags.Value?.ToString());

            // установить время обновления параметров
            foreach (var tag in r.bd)
            {
                tag.TimeStamp = lastRecord;
            }

            foreach (var tag in r.totalTags)
            {
                double t;
                // Totals are stored as doubles parsed with the invariant culture; text that does
                // not parse becomes null.
                if (double.TryParse(Convert.ToString(tag.Value),
                    NumberStyles.Float, NumberFormatInfo.InvariantInfo, out t))
                    tag.Value = t;
                else
                    tag.Value = null;
                tag.TimeStamp = lastRecord;
            }

            // считать заводской номер прибора
            r.info.id = r.bd.Single(x => x.Ordinal == 8).Value as string;

            // When the tag at address 054н06 has a value, it is stored as the parameter hash both
            // in info and in the snapshot.
            var dhs = r.bd.SingleOrDefault(x => x.Address == "054н06");
            if (dhs != null && dhs.Value != null)
                r.info.mtrParamsHash = r.bd.MHash = dhs.Value.ToString();

            // Report hour and report day are taken only when the tag values are strings.
            var tRHour = r.bd.SingleOrDefault(x => x.Ordinal == 24);
            if (tRHour != null && tRHour.Value is string)
                r.info.rh = Convert.ToByte(((string)tRHour.Value));

            var tRDay = r.bd.SingleOrDefault(x => x.Ordinal == 25);
            if (tRDay != null && tRDay.Value is string)
                r.info.rd = Convert.ToByte(((string)tRDay.Value));
        }

        /// <summary>
        /// Reads one interval archive: a descriptor packet that gives the archive number and column
        /// layout, then a fixed number of record packets. Offset is advanced past all of them.
        /// </summary>
        private IntervalArchive parseSyncArchive6(ref int offset)
        {
            var pkt = SPBusPacket.Parse(Data, offset);
            offset += pkt.Length;
            int arOrd;
            ArchiveDescriptorElement[] arcLayout = SPBusProtocol.ParseArchiveDescriptorPacket(pkt, out arOrd);
            var arDef = r.meter.Archives.Single(x => (x as ArchiveDef6).Ordinal == arOrd) as ArchiveDef6;

            var iA = new IntervalArchive(r.meter, arDef.ArchiveType);

            foreach (ArchiveDescriptorElement arF in arcLayout)
            {
                // All columns are string-typed. Each gets the field definition with the same
                // archive type and ordinal, and takes its caption and units from the descriptor.
                var dc = iA.Table.Columns.Add(arF.name, typeof(string));
                var arFldDef = r.meter.ArchiveFields.Single(
                    x => x.ArchiveType == arDef.ArchiveType
                    && x.Ordinal == arF.ordinal);
                var arFld = new ArchiveField(arFldDef, arF.channel);
                arFld.Caption = arF.name;
                arFld.EU = arF.eu;
                dc.ExtendedProperties[Archive.FLD_EXTPROP_KEY] = arFld;
            }

            const int HOUR_ARCHIVE_NO = 65530;
            const int DAY_ARCHIVE_NO = 65532;
            const int G_DAY_ARCHIVE_NO = 65528;
            const int MONTH_ARCHIVE_NO = 65534;
            int N; // число записей задается номером архива

            // Archive numbers not listed here stop the parse, since the number of packets to read
            // would be unknown.
            switch (arOrd)
            {
                case HOUR_ARCHIVE_NO:
                    N = 840; // 30 суток * 28 элементов
                    break;
                case DAY_ARCHIVE_NO:
                    N = 90 * 3; // 90 суток
                    break;
                case G_DAY_ARCHIVE_NO:
                case MONTH_ARCHIVE_NO:
                    N = 24;
                    break;
                default:
                    throw new Exception("неподдерживаемый номер архива: " + arOrd);
            }

            var lstRecords = new List<object[]>();
            for (int i = 0; i < N; i++)
            {
                // Record packets follow without a header; each one is consumed even if it turns
                // out to be empty.
                pkt = SPBusPacket.Parse(Data, offset, SPBusPacket.ParseFlags.ExpectNoHeader);
                offset += pkt.Length;

                // Leaving out two records, the packet must hold either one value per data column
                // or exactly one value.
                var dc = pkt.Records.Count - 2;
                if (dc != iA.Table.Columns.Count - 1 && dc != 1)
                    throw new Exception("Некорректный пакет архива срезов");

                DateTime dtm;
                DateTime dtmPrev;
                var rec = SPBusProtocol.ParseArchiveRecordPacket(pkt, out dtm, out dtmPrev, true);
                // Empty records are skipped.
                if (rec == null || rec.Length == 0)
                    continue;
                var rowVals = new object[iA.Table.Columns.Count];
                rowVals[0] = dtm;
                rec.CopyTo(rowVals, 1);
                // Inserting at the front reverses the file order, so the table gets the last
                // packet first.
                lstRecords.Insert(0, rowVals);
            }
            foreach (var rec in lstRecords)
                iA.Table.Rows.Add(rec);

            return iA;
        }

        /// <summary>
        /// Reads one service log packet and advances offset past it. A packet of two records whose
        /// second record's first field ends with "?" yields null, so the caller may store null for
        /// that log.
        /// </summary>
        private ServiceArchive parseServiceArchive6(ref int offset)
        {
            int arOrd;
            var pkt = SPBusPacket.Parse(Data, offset);
            offset += pkt.Length;

            if (pkt.Records.Count == 2
                && pkt.Records[1].Fields[0].EndsWith("?"))
                return null;

            string erase;
            // The archive number from the packet selects the log definition; each record becomes a
            // ServiceRecord holding its time, its value as the event, and its description.
            var rec = SPBusProtocol.ParseArchivePacket(pkt, out arOrd, out erase);
            var arDef = r.meter.Archives.Single(x => (x as ArchiveDef6).Ordinal == arOrd) as ArchiveDef6;
            var sA = new ServiceArchive(r.meter, arDef.ArchiveType);

            foreach (Galsanor.Comms.Protocols.SPBus.ArchiveRecord rc in rec)
            {
                var sR = new ServiceRecord()
                {
                    tm = rc.time,
                    @event = rc.value,
                    description = rc.description
                };
                sA.Records.Add(sR);
            }
            return sA;
        }

        /// <summary>
        /// Parses one parameter packet at offset, advances past it and returns the tags found; a
        /// packet with any other function gives an empty array. The local list shadows the allTags
        /// field, which is not touched here.
        /// </summary>
        private DataTag[] parseTagsPacket6(ref int offset)
        {
            var allTags = new List<DataTag>();
            var pkt = SPBusPacket.Parse(Data, offset);
            offset += pkt.Length;

            if (pkt.Func == BusOperation.WriteParam)
            {
                // WriteParam records come in pairs: the first holds the channel index and the
                // ordinal, the second the value and optional units.
                for (int j = 0; j < pkt.Records.Count / 2; j++)
                {
                    var n1 = j * 2;
                    var n2 = j * 2 + 1;
                    var pktIndex = Convert.ToInt32(pkt.Records[n1][0]);
                    var ordinal = Convert.ToInt32(pkt.Records[n1][1]);
                    var channelKind = Galsanor.Meters.Galsanor6.getChannelKind(ordinal);
                    // Definitions are looked up by the ordinal written as three digits; for
                    // example, 7 gives "007".
                    var tagDef = (DataTagDef6)r.meter.FindTag(channelKind, ordinal.ToString("000"));
                    // прием итоговых значений неисправностей по событиям
                    if (tagDef == null)
                        tagDef = (DataTagDef6)r.meter.FindTag(channelKind, ordinal.ToString("000") + "н00");
                    if (tagDef == null)
                        continue;
                    var val = pkt.Records[n2][0];
                    // Values ending in "?" are not stored.
                    if (val.EndsWith("?"))
                        continue;
                    var pTag = new DataTag(tagDef, pktIndex);
                    pTag.Value = val;
                    if (pkt.Records[n2].FieldCount > 1)
                    {
                        var eu = pkt.Records[n2][1];
                        // The units text "б/р" is not stored as units.
                        if (eu != "б/р")
                            pTag.EU = eu;
                    }
                    allTags.Add(pTag);
                }
            }
            else if (pkt.Func == BusOperation.WriteIdxParam)
            {
                // The first record gives channel, group, start index and count; value i sits in
                // record 1 + i.
                var chNo = Convert.ToInt32(pkt.Records[0][0]);
                var grpNo = Convert.ToInt32(pkt.Records[0][1]);

                var startIdx = Convert.ToInt32(pkt.Records[0][2]);

                var count = Convert.ToInt32(pkt.Records[0][3]);
                for (int i = 0; i < count; i++)
                {
                    // Keys join the three-digit group, "н" and the two-digit index; group 12 with
                    // index 3 gives "012н03".
                    var key = grpNo.ToString("000") + "н" + (startIdx + i).ToString("00");
                    var tagDef = r.meter.FindTag(Galsanor.Meters.Galsanor6.getChannelKind(grpNo), key);
                    if (tagDef == null)
                        continue;
                    var pTag = new DataTag(tagDef, chNo);
                    pTag.Value = pkt.Records[1 + i][0];
                    if (pkt.Records[1 + i].FieldCount > 1)
                    {
                        var eu = pkt.Records[1 + i][1];
                        if (eu != "б/р")
                            pTag.EU = eu;
                    }
                    allTags.Add(pTag);
                }
            }
            return allTags.ToArray();
        }
    }
}
