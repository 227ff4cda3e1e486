/*
 * Defines a closed set of named polling periods for automatic meter reads, each with a text id, a
 * display caption, a TimeSpan and a hidden flag. The static constructor collects every public
 * static readonly PollInterval field by reflection into a lookup keyed by id. FromString and All
 * read that lookup, so any new interval declared as such a field becomes available to both.
 */
using System;
using System.Collections.Generic;

namespace Prolog {
    /// <summary>
    /// Периодичность (интервал при автоматическом опросе прибора)
    /// </summary>
    public class PollInterval {

        /// <summary>
        /// Set only for the 1-minute and 5-minute entries. All still returns them, so any filtering
        /// is up to callers.
        /// </summary>
        public readonly bool hidden;
        public readonly string id;
        public string Caption { get; private set; }
        public TimeSpan TimeSpan { get; private set; }

        private PollInterval(string id, TimeSpan tsp, string desc, bool isHidden = false) {
            this.id = id;
            hidden = isHidden;
            TimeSpan = tsp;
            Caption = desc;
        }

        /// <summary>
        /// TimeSpan.MaxValue gives "off" no finite period.
        /// </summary>
        public static readonly PollInterval off = new PollInterval("off", TimeSpan.MaxValue, "-", false);
        public static readonly PollInterval i1min = new PollInterval("1min", TimeSpan.FromMinutes(1), "1 мин", true);

        public static readonly PollInterval i5min = new PollInterval("5min", TimeSpan.FromMinutes(5), "5 мин", true);

        public static readonly PollInterval i1hr = new PollInterval("1hr", TimeSpan.FromHours(1), "1 час");

        public static readonly PollInterval i6hr = new PollInterval("6hr", TimeSpan.FromHours(6), "6 часов");
        public static readonly PollInterval i12hr = new PollInterval("12hr", TimeSpan.FromHours(12), "12 часов");

        public static readonly PollInterval i1d = new PollInterval("1day", TimeSpan.FromDays(1), "1 день");

        public static readonly PollInterval i1w = new PollInterval("1wk", TimeSpan.FromDays(7), "1 неделя");
        public static readonly PollInterval i2w = new PollInterval("2wk", TimeSpan.FromDays(14), "2 недели");
        /// <summary>
        /// 30 days plus 12 hours equals 30.5 days, or 732 hours.
        /// </summary>
        public static readonly PollInterval i1mon = new PollInterval("1mon", TimeSpan.FromDays(30) + TimeSpan.FromHours(12), "1 месяц");

        static Dictionary<string, PollInterval> byId;

        /// <summary>
        /// Static field initializers run before this body, so every field read here is already set.
        /// A duplicate id would make Add throw, which fails type initialization.
        /// </summary>
        static PollInterval() {
            byId = new Dictionary<string, PollInterval>();
            foreach (var fi in typeof(PollInterval).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)) {
                if (fi.IsInitOnly && typeof(PollInterval).IsAssignableFrom(fi.FieldType)) {
                    var pi = (PollInterval) fi.GetValue(null);
                    byId.Add(pi.id, pi);
                }
            }
        }
        public override string ToString() {
            return id;
        }
        /// <summary>
        /// Null or empty input gives null, while any unknown id falls back to off rather than
        /// failing.
        /// </summary>
        public static PollInterval FromString(string value) {
            if (String.IsNullOrEmpty(value)) return null;
            PollInterval result;
            if (!byId.TryGetValue(value, out result)) {
                result = PollInterval.off;
            }
            return result;
        }

        /// <summary>
        /// Includes hidden entries and off. The order comes from the Dictionary, which does not
        /// promise declaration order.
        /// </summary>
        public static IEnumerable<PollInterval> All {
            get { return byId.Values; }
        }
    }
}
