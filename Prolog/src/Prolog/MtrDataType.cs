/*
 * Defines a fixed set of data types, each with a numeric storage code and a one-letter code. Most
 * wrap a meter archive type, while Params and Totals stand alone. Every constructor registers its
 * instance in two static lookup tables, which All and the From methods read, so the set is
 * complete once the type's static initializers have run.
 */
using System.Collections.Generic;
using System.Linq;
using Galsanor.Meters;

namespace Prolog
{
    public class MtrDataType
    {
        //static part
        private static Dictionary<int, MtrDataType> ordDict = new Dictionary<int, MtrDataType>();
        /// <summary>
        /// Both dictionaries must be declared above the instances, because static initializers run
        /// in textual order and the constructors add to them.
        /// </summary>
        private static Dictionary<char, MtrDataType> cDict = new Dictionary<char, MtrDataType>();

        /// <summary>
        /// A repeated numeric or letter code would make Dictionary.Add throw and fail the type's
        /// initialization.
        /// </summary>
        public static readonly MtrDataType Hour = new MtrDataType(0, 'Ч', ArchiveType.Hour);
        public static readonly MtrDataType Day = new MtrDataType(1, 'С', ArchiveType.Day);
        public static readonly MtrDataType Month = new MtrDataType(3, 'М', ArchiveType.Month);
        public static readonly MtrDataType ParamChanges = new MtrDataType(4, 'И', ArchiveType.ParamsLog);
        public static readonly MtrDataType PowerBreaks = new MtrDataType(5, 'П', ArchiveType.PowerLog);
        public static readonly MtrDataType Errors = new MtrDataType(6, 'Н', ArchiveType.ErrorsLog);
        public static readonly MtrDataType Control = new MtrDataType(11, 'К', ArchiveType.Control); 

        public static readonly MtrDataType Params = new MtrDataType(7, 'Б', "Params", "настроечные параметры", "БД");
        public static readonly MtrDataType Totals = new MtrDataType(8, 'Т', "Totals", "тотальные", "Тот");

        public static MtrDataType[] All
        {
            get { return ordDict.Values.ToArray(); }
        }

        //instance part
        private MtrDataType(int storageTypeCode, char charCode, ArchiveType at)
        {
            Code = storageTypeCode;
            cCode = charCode;
            MtrArchiveType = at;
            Name = at.Name;
            Description = at.Description;
            Acronym = at.Acronym;

            ordDict.Add(storageTypeCode, this);
            cDict.Add(charCode, this);
        }
        private MtrDataType(int storageTypeCode, char charCode, string name, string description, string acronym)
        {
            Code = storageTypeCode;
            cCode = charCode;
            MtrArchiveType = null;
            Name = name;
            Description = description;
            Acronym = acronym;

            ordDict.Add(storageTypeCode, this);
            cDict.Add(charCode, this);
        }

        /// <summary>
        /// An unknown ordinal throws KeyNotFoundException, whereas FromChar returns null for an
        /// unknown letter.
        /// </summary>
        public static MtrDataType FromInt(int typeOrd) { return ordDict[typeOrd]; }
        public static MtrDataType FromChar(char charCode)
        {
            MtrDataType result;
            cDict.TryGetValue(charCode, out result);
            return result;
        }
        public static MtrDataType FromMeterArchiveType(Galsanor.Meters.ArchiveType at)
        {
            // Returns null when no type wraps the archive type, and throws if more than one does.
            return All.SingleOrDefault(x => x.MtrArchiveType == at);
        }

        public int Code { get; private set; }
        public char cCode { get; private set; }
        public ArchiveType MtrArchiveType { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string Acronym { get; private set; }
        /// <summary>
        /// Params and Totals have no archive type, so both flags are false for them.
        /// </summary>
        public bool IsIntervalArchive
        {
            get { return MtrArchiveType != null && MtrArchiveType.IsIntervalArchive; }
        }
        public bool IsServiceArchive
        {
            get { return MtrArchiveType != null && MtrArchiveType.IsServiceArchive; }
        }
        public override string ToString()
        {
            return Name;
        }
    }
}
