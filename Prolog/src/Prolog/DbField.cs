using Galsanor.Meters;

namespace Prolog
{
    /// <summary>
    /// Поле БД, содержащее значения тегов.
    /// </summary>
    public class DbField
    {
        public readonly int Ordinal;
        public readonly string FieldName;
        public readonly Channel Channel;
        public readonly string DisplayFormat;
        public readonly string DbType; //database field type (for evaluating calculated fields)
        public readonly StdVar StdVar; //physical variable (for 'smart' evaluation of calculated fields, a.k.a. auto unit conversion) 
        public readonly TagDef TagDef;

        public DbField(Tag t)
        {
            this.FieldName = t.FieldName;
            this.Channel = t.Channel;
            this.DbType = t.def.DbType;
            // The display format is resolved through the tag's meter when this field is built.
            this.DisplayFormat = t.def.Meter.GetDisplayFormat(t.def);
            this.StdVar = t.def.StdVar;
            this.Ordinal = t.Ordinal;

            this.TagDef = t.def;
        }
        /// <summary>
        /// A Tag is built for channel ch only so the main constructor can read from it.
        /// </summary>
        public DbField(TagDef td, int ch) : this(new Tag(td, ch)) { }
    }
    public class CalculatedDbField : DbField
    {
        public readonly string insertAfter;
        public readonly string expression;
        public readonly string EU;

        /// <summary>
        /// The calculated field is bound to channel cfd.channelNo, and cfd itself becomes the
        /// TagDef.
        /// </summary>
        public CalculatedDbField(CalcFieldDef cfd)
            : base(cfd, cfd.channelNo)
        {
            this.insertAfter = cfd.insertAfter;
            this.expression = cfd.expression;
            this.EU = cfd.eu;
        }
    }
}
