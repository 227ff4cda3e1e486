/*
 * Builds the ordered list of database columns for a meter and data type. GetStorageColumns first
 * maps Hour, Day and Month to the type actually stored. GetColumns then dispatches on whether the
 * type has an archive and on whether the meter is a Galsanor4 or a Galsanor6. The four private
 * builders expand field or tag definitions over channel or group numbers into DbField objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galsanor.Meters;
using Galsanor.Utils;

namespace Prolog
{
    public static class MeterExtensions
    {
        public static DbField[] GetColumns(this Meter m, MtrDataType dat)
        {
            // Archive-backed types use archive field definitions; the only non-archive type
            // handled is Totals, which uses total-counter tags, so Params throws here.
            if (dat.MtrArchiveType != null) 
            {
                if(m is Galsanor4)
                    return getArchiveFields4(m, dat.MtrArchiveType);
                if(m is Galsanor6)
                    return getArchiveFields6(m, dat.MtrArchiveType);
            }
            else{//итоги
                TagKind tk;
                if (dat == MtrDataType.Totals) tk = TagKind.TotalCtr;
                else throw new Exception("unsupported DbArchiveType");

                if(m is Galsanor4)
                    return getFields4(m, tk);
                if (m is Galsanor6)
                    return getFields6(m, tk);
            }
            // Reached for meters that are neither Galsanor4 nor Galsanor6.
            throw new NotImplementedException("no columns for data type " + dat.Acronym);
        }
        public static DbField[] GetStorageColumns(this Meter m, MtrDataType dat)
        {
            if (dat == MtrDataType.Hour || dat == MtrDataType.Day || dat == MtrDataType.Month) {
                // For SPE542 and SPE543, Hour stays Hour while Month and Day map to Day, so a
                // Month request returns the Day columns.
                if (m == Meter.SPE542 || m == Meter.SPE543) {
                    if (dat == MtrDataType.Hour) dat = MtrDataType.Hour;
                    else if (dat == MtrDataType.Month || dat == MtrDataType.Day) dat = MtrDataType.Day;
                }
                else {
                    //Остальные ВС хранят только посуточные данные за текущий месяц
                    dat = MtrDataType.Day;
                }
            }
            return m.GetColumns(dat);
        }
        private static DbField[] getArchiveFields4(Meter m, ArchiveType at)
        {
            List<DbField> fields = new List<DbField>();
            var afds = m.ArchiveFields.Where(x => x.ArchiveType == at).ToArray();
            // With one group, each field appears once on channel 0; otherwise fields repeat for
            // each group in group-major order, e.g. MaxGroups 3 and two fields give six columns:
            // f1 and f2 for group 1, then for group 2, then for group 3.
            if (m.MaxGroups == 1) {
                foreach (var field in afds) {
                    fields.Add(new DbField(field, 0));
                }
            }
            else {
                for (int groupCount = 1 ; groupCount <= m.MaxGroups ; groupCount++) {
                    foreach (var field in afds) {
                        fields.Add(new DbField(field, groupCount));
                    }
                }
            }
            return fields.ToArray();
        }
        private static DbField[] getFields4(Meter m, TagKind tk)
        {
            var defs = m.Tags.All.Where(x => x.Kind == tk).ToArray();
            List<DbField> fields = new List<DbField>();
            // Common-channel tags come first on channel 0; then only the TV channel definition
            // that starts at 1 is expanded, e.g. Start 1 and Count 2 add its tags for channels 1
            // and 2.
            foreach (var f in defs) if (f.ChannelDef.Kind == ChannelKind.Common) fields.Add(new DbField(f, 0));
            var tvchdef = m.Channels.FirstOrDefault(x => x.Kind == ChannelKind.TV && x.Start == 1);
            if (tvchdef != null) {
                for (int i = tvchdef.Start ; i < tvchdef.Start + tvchdef.Count ; i++) {
                    foreach (var f in defs) if (f.ChannelDef == tvchdef) fields.Add(new DbField(f, i));
                }
            }
            return fields.ToArray();
        }
        private static DbField[] getArchiveFields6(Meter m, ArchiveType at)
        {
            List<DbField> fields = new List<DbField>();
            var afds = m.ArchiveFields.Where(x => x.ArchiveType == at).ToArray();
            // Channel numbers run from 0 up to the larger of MaxGroups and MaxChannels inclusive;
            // channel 0 takes only Common fields, and Channel or Group fields stop at their own
            // limit, e.g. MaxChannels 4 and MaxGroups 2 put channel fields on 1 to 4 and group
            // fields on 1 and 2.
            for (int channelNo = 0 ; channelNo <= Math.Max(m.MaxGroups, m.MaxChannels) ; channelNo++) {
                foreach (var field in afds) {
                    // A field of any other channel kind meets none of the three conditions and
                    // gets no column.
                    if ((channelNo == 0 && field.ChannelDef.Kind == ChannelKind.Common)
                       || (field.ChannelDef.Kind == ChannelKind.Channel && channelNo > 0 && channelNo <= m.MaxChannels)
                       || (field.ChannelDef.Kind == ChannelKind.Group && channelNo > 0 && channelNo <= m.MaxGroups)) {
                        fields.Add(new DbField(field, channelNo));
                    }
                }
            }
            return fields.ToArray();
        }
        private static DbField[] getFields6(Meter m, TagKind tk)
        {
            var defs = m.Tags.All.Where(x => x.Kind == tk).ToArray();
            List<DbField> fields = new List<DbField>();
            // Same expansion as getArchiveFields6, applied to the tag definitions of the requested
            // kind instead of archive fields.
            for(int channelNo = 0; channelNo <= Math.Max(m.MaxGroups, m.MaxChannels); channelNo++)
            {
                foreach (var field in defs)
                {
                    if ((channelNo == 0 && field.ChannelDef.Kind == ChannelKind.Common) || 
                        (field.ChannelDef.Kind == ChannelKind.Channel && channelNo > 0 && channelNo <= m.MaxChannels) ||
                        (field.ChannelDef.Kind == ChannelKind.Group && channelNo > 0 && channelNo <= m.MaxGroups))
                    {
                        fields.Add(new DbField(field, channelNo));
                    }
                }
            }
            return fields.ToArray();
        }
    }
}
