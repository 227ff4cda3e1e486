/*
 * Selects which kinds of meter data (archives, logs, totals, parameters) to read, keeping one slot
 * per letter code in a fixed code string. A constructor fills the slots from a list of data types
 * or a code string and, when a meter is given, marks the slots that meter cannot supply. Contains
 * answers per data type by combining both arrays. ToString and ContentsDescription show only the
 * selection and ignore the meter-based mask.
 */
using System;
using System.Collections.Generic;
using Galsanor.Meters;

namespace Prolog {
    /// <summary>
    /// Данные для обработки: какие типы (архивы, журналы, итоги, параметры) считывать с прибора.
    /// </summary>
    public class MtrReadSet {

        public const char EmptyChar = '-';
        /// <summary>
        /// One EmptyChar per code, nine characters in all. It is the starting point for every
        /// partial selection.
        /// </summary>
        public static string EmptyStr = new string(EmptyChar, AllStr.Length);

        /// <summary>
        /// A code's position in this string is its slot index in dca and offMask.
        /// </summary>
        public const string AllStr = "ЧСМКНИПТБ";
        public static readonly MtrDataType[] All = new MtrDataType[] {
            MtrDataType.Hour,
            MtrDataType.Day,
            MtrDataType.Month,
            MtrDataType.Control,
            MtrDataType.Errors,
            MtrDataType.ParamChanges,
            MtrDataType.PowerBreaks,
            MtrDataType.Totals,
            MtrDataType.Params
        };
        /// <summary>
        /// At each index this holds either the code from AllStr at that index or EmptyChar.
        /// </summary>
        char[] dca;

        /// <summary>
        /// True marks a slot the meter cannot deliver. It is left all false when no meter is given.
        /// </summary>
        readonly bool[] offMask = new bool[AllStr.Length];
        public readonly Meter Meter;
        /// <summary>
        /// Реализация по умолчанию: "пустой" набор. Данные не обрабатываются
        /// </summary>
        public MtrReadSet() {
            dca = EmptyStr.ToCharArray();
        }

        /// <summary>
        /// Only data types with an archive type can be masked by the loop; a null meter masks
        /// nothing. Whether Control is present decides the extra Totals mask.
        /// </summary>
        void disableUnsupported(Meter m) {
            if (m == null) {
                //мацать нечего
                return;
            }
            for (int i = 0; i < AllStr.Length; i++) {
                var mdt = MtrDataType.FromChar(AllStr[i]);
                if (mdt.MtrArchiveType != null && !m.HasArchive(mdt.MtrArchiveType)) {
                    offMask[i] = true;
                }
            }
            //  "Ас" - часть формата контроля, но как отдельные данные недоступен
            if (m.HasArchive(ArchiveType.Control)) {
                offMask[AllStr.IndexOf(MtrDataType.Totals.cCode)] = true;
            }
        }

        /// <summary>
        /// A null list selects every code, and an empty list selects none. Either way offMask still
        /// filters what Contains reports.
        /// </summary>
        public MtrReadSet(Meter mtr, IEnumerable<MtrDataType> mda = null) {
            Meter = mtr;
            disableUnsupported(mtr);
            if (mda != null) {
              dca = EmptyStr.ToCharArray();
              foreach (var c in mda) {
                onByChar(c.cCode);
              }
            } else {
              dca = AllStr.ToCharArray();
            }
        }
        /// <summary>
        /// A null string is treated as empty. For "ЧМX" the slots become "Ч-М------", and X is
        /// dropped.
        /// </summary>
        public MtrReadSet(Meter mtr, string sCodes) {
            Meter = mtr;
            disableUnsupported(mtr);

            dca = EmptyStr.ToCharArray();
            sCodes = sCodes ?? "";
            foreach (var c in sCodes.ToCharArray()) {
                onByChar(c);
            }
        }
        /// <summary>
        /// Characters outside AllStr are ignored, and a repeated code just rewrites the same slot.
        /// </summary>
        void onByChar(char c) {
            var idx = AllStr.IndexOf(c);
            if (idx >= 0) {
                dca[idx] = c;
            }
        }

        public override string ToString() {
            return new string(dca);
        }

        /// <summary>
        /// Writes one line per slot, giving the first acronym letter, the full acronym and the
        /// description. Slots for which FromChar returns null are skipped.
        /// </summary>
        public string ContentsDescription() {
            var res = new System.Text.StringBuilder();
            foreach (var ch in dca) {
                var mdt = MtrDataType.FromChar(ch);
                if (mdt != null) {
                    res.AppendFormat("{0} ({1}) -\t{2}{3}",
                        mdt.Acronym[0], mdt.Acronym, mdt.Description, Environment.NewLine);
                }
            }
            return res.ToString();
        }

        public bool Contains(MtrDataType mdt) {
            // A selected code sits at its own AllStr index, so the found index is also its offMask
            // index. For example, Totals selected on a meter with a Control archive returns false.
            var idx = new string(dca).IndexOf(mdt.cCode);
            return idx >= 0 && !offMask[idx];
        }

    }
}
