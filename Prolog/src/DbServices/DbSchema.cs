/*
 * Entity classes for an Entity Framework code-first SQLite database. Bus, Client, CommLogEntry,
 * DbVersion, Column, Event, KnownADSFile and Node map to tables; NodeT, NodeG and NodeE are the
 * node kinds that Node.Create picks by the meter's measure kind. A Node links to its Client, its
 * Bus, its active and last Poll, its properties, its template bindings and its stored pipes. From
 * the last poll's end time, the meter clock difference and the reporting hour and day, it works
 * out its poll health and its next poll time. FullLoad must be called on a node attached to the
 * context to fill the pipes array, and SavePipes must be called before saving so that edits made
 * through p1 to p6 reach the stored collection. EUdef parses and rebuilds field-address strings
 * such as 'C1.E'.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using Galsanor;
using Galsanor.Meters;
using Galsanor.Utils;
using Galsanor.Comms;
using Galsanor.Comms.Connections;
using Galsanor.Comms.Protocols;
using Prolog;
using SQLite.CodeFirst;

namespace DbServices
{
    /// <summary>
    /// Holds a field address split into channel kind, channel number and standard field name,
    /// together with a value; FieldAddr turns these parts back into the address string.
    /// </summary>
    public class EUdef
    {
        public ChannelKind channelKind;
        public int channelNumber;
        public string stdField;
        public string value;

        public EUdef()
        {
        }

        /// <summary>
        /// Создаётся из адреса поля (например 'C1.E') и значения (на бумаге)
        /// </summary>
        /// <param name="euValue">значение параметра на бумаге</param>
        public EUdef(string fldAddr, string euValue)
        {
            // Only the first characters 'C', 'P' and 'R' set a kind; any other letter leaves
            // channelKind at its default enum value. An empty fldAddr throws
            // IndexOutOfRangeException here.
            switch (fldAddr[0])
            {
                case 'C':
                    channelKind = ChannelKind.Group;
                    break;
                case 'P':
                    channelKind = ChannelKind.Channel;
                    break;
                case 'R':
                    channelKind = ChannelKind.Common;
                    break;
            }

                // For "C1.E", Substring(1) gives "1.E" and parts becomes ["1","E"], so
                // channelNumber is 1 and stdField is "E". For "R.E", parts[0] is empty and
                // channelNumber becomes 0. An address with no dot throws on parts[1], and a
                // non-numeric channel throws FormatException from Convert.ToInt32.
                string[] parts = fldAddr.Substring(1).Split('.');

            channelNumber = string.IsNullOrWhiteSpace(parts[0]) ? 0 : Convert.ToInt32(parts[0]);
            stdField = parts[1];
            value = euValue;
        }

        public String FieldAddr
        {
            // Reverses the constructor: Group gives 'C', Channel gives 'P' and any other kind
            // gives 'R'. The number is left out only for Common, so "R.E" round-trips, while
            // Group, number 1, field "E" gives "C1.E".
            get { return string.Format("{0}{1}.{2}",
                channelKind == ChannelKind.Group ? 'C' : channelKind == ChannelKind.Channel ? 'P' : 'R',
                channelKind == ChannelKind.Common ? "" : channelNumber.ToString(),
                stdField); }
        }

        public override string ToString()
        {
            // Produces the address and value joined by '=', for example "C1.E=5".
            return string.Format("{0}={1}", FieldAddr, value);
        }
    }

    /// <summary>
    /// A communication channel that nodes are polled through; the protocol, connection type and
    /// address together must be unique by the IX_proto_conn_addr index.
    /// </summary>
    public class Bus
    {
        public const int MAX_ADDR_LEN = 256;

        [Key]
        [CascadeDelete]
        public int id { get; set; }

        [Index("IX_proto_conn_addr", IsUnique = true, Order = 0)]
        public BusProtocolType proto { get; set; }
        [NotMapped]
        [DisplayName("Протокол")]
        public string protoStr { get { return proto.GetDescription(); } }

        [Index("IX_proto_conn_addr", IsUnique = true, Order = 1)]
        public String connType { get; set; }
        [NotMapped]
        public ConnectionType ConnectionType
        {
            // The connection type is stored as its enum name; a null connType is parsed as "",
            // which makes Enum.Parse throw, so ConnectionTypeStr, Timeout and ToString also throw
            // for such a bus.
            get { return (ConnectionType) Enum.Parse(typeof (ConnectionType), connType ?? ""); }
            set { connType = value.ToString(); }
        }
        [DisplayName("Тип")]
        public string ConnectionTypeStr { get { return ConnectionType.GetDescription(); } }

        [Index("IX_proto_conn_addr", IsUnique = true, Order = 2)]
        [StringLength(MAX_ADDR_LEN)]
        [DisplayName("Адрес")]
        public string address { get; set; }

        /// <summary>
        /// A null column value means the bus uses the protocol's default timeout; Timeout hides
        /// this from callers.
        /// </summary>
        [Column]
        private int? timeout { get; set; }
        [NotMapped]
        public int Timeout
        {
            get
            {
                // A null timeout converts to 0, so both null and non-positive stored values fall
                // back to Protocol.GetDefaultTimeout for the current proto and connection type.
                int tm = Convert.ToInt32(timeout);
                if (tm <= 0)
                    tm = Protocol.GetDefaultTimeout(proto, ConnectionType);
                return tm;
            }
            set
            {
                // A value equal to the current default is stored as null, so on reading it
                // resolves to whatever GetDefaultTimeout returns at that time, not to a fixed
                // number.
                if (value <= 0 || value == Protocol.GetDefaultTimeout(proto, ConnectionType))
                    timeout = null;
                else
                    timeout = value;
            }
        }

        public BaudRate? baudRate { get; set; }

        /// <summary>
        /// Persists the Modems array as one '|'-separated column: {"A","B"} is stored as "A|B", and
        /// a null or empty array as null.
        /// </summary>
        [Column]
        private string modems
        {
            get
            {
                if (Modems == null || Modems.Length <= 0)
                    return null;
                return String.Join("|", Modems);
            }
            set
            {
                // A null or empty column gives a null Modems array rather than an array holding
                // one empty string; past this check value is never null.
                if (String.IsNullOrEmpty(Convert.ToString(value)))
                {
                    Modems = null; 
                    return;
                }
                Modems = (value ?? "").Split('|');
            }
        }
        [NotMapped]
        public string[] Modems;

        public byte? localAddr { get; set; }

        [StringLength(64)]
        public string password { get; set; }

        public string comment { get; set; }

        public virtual ICollection<Node> Nodes { get; set; }

        public override string ToString()
        {
            // A serial bus also prints the integer value of its baud rate followed by "bps"; a
            // null baudRate prints 0.
            string s = Convert.ToString(address);
            if (ConnectionType == ConnectionType.Serial)
                s = s + ", " + Convert.ToInt32(baudRate).ToString() + "bps";
            return s;
        }
    }

    /// <summary>
    /// The subscriber that owns nodes; the name is unique by cltNameIndex.
    /// </summary>
    public class Client
    {
        public Client()
        {
            // Starts with an empty list so nodes can be added to a new client before it is saved.
            Nodes = new List<Node>();
        }

        [Key]
        public int id { get; set; } 
        
        public virtual ICollection<Node> Nodes { get; set; }

        [StringLength(64)]
        [Index("cltNameIndex", IsUnique = true)]
        [DisplayName("Абонент")]
        [NameInReport("Название")]
        public string name { get; set; }
        /// <summary>
        /// Организация
        /// </summary>
        [StringLength(256)]
        [DisplayName("Организация")]
        [NameInReport("Организация")]
        public string org { get; set; }
        /// <summary>
        /// Адрес
        /// </summary>
        [StringLength(256)]
        [DisplayName("Адрес")]
        [NameInReport("Адрес")]
        public string address { get; set; }
        /// <summary>
        /// Телефон (-ы)
        /// </summary>
        [StringLength(64)]
        [NameInReport("Телефон")]
        public string phone { get; set; }
        /// <summary>
        /// EMail (-ы)
        /// </summary>
        [StringLength(128)]
        [NameInReport("EMail")]
        public string email { get; set; }
        /// <summary>
        /// Контактное лицо
        /// </summary>
        [StringLength(128)]
        [DisplayName("Контакт")]
        [NameInReport("Конт_лицо")]
        public string person { get; set; }

        [DisplayName("Примечание")]
        [NameInReport("Примечание")]
        public string comment { get; set; }
    }

    /// <summary>
    /// One log line of communication with a node; the index on nodeId then ts serves lookups of a
    /// node's entries in time order, and pollId is optional.
    /// </summary>
    [Table("CommLog")]
    public class CommLogEntry
    {
        [Key]
        public long id { get; set; }

        [Required, Index(Order = 0)]
        public int nodeId { get; set; }

        [Required, Index(Order = 1)]
        public DateTime ts { get; set; }

        public int? pollId { get; set; }

        [Required]
        public string level { get; set; }

        [Required]
        public string message { get; set; }

        public string extInfo { get; set; }
    }

    [Table(TABLE_NAME)]
    public class DbVersion
    {
        /// <summary>
        /// The key is not generated by the database, so the version number is written explicitly.
        /// </summary>
        public const string TABLE_NAME = "_dbVersion";
        
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int ver { get; set; }
    }

    /// <summary>
    /// A caption and unit for one field of one archive of a node, keyed by the "ak" index on
    /// nodeId, ar and fieldName.
    /// </summary>
    public class Column
    {
        [Key]
        public int id { get; set; }

        [Index("ak", IsUnique = true, Order = 0)]
        public int nodeId { get; set; }

        [Index("ak", Order = 1)]
        public byte ar { get; set; }
        [Index("ak", Order = 2), StringLength(16)]
        public string fieldName { get; set; }
        [StringLength(16)]
        public string caption { get; set; }
        [StringLength(16)]
        public string eu { get; set; }
        public DateTime tm { get; set; }

        public virtual Node Node { get; set; }

        public override string ToString()
        {
            // For fieldName "M1", caption "Mass" and eu "t" this gives "M1->'Mass' (t)".
            return string.Format("{0}->'{1}' ({2})", fieldName, caption, eu);
        }
    }

    /// <summary>
    /// Событие в приборе
    /// </summary>
    public class Event
    {
        public const int MAX_LENGTH = 256;

        /// <summary>
        /// The key is composite: node, archive, time and idx, so two events of one node and archive
        /// at the same time differ only by idx.
        /// </summary>
        [Key, Column(Order = 0)]
        public int nodeId { get; set; }

        /// <summary>
        /// Архив события - синтетический
        /// </summary>
        [Key, Column(Order = 1)]
        public int ar { get; set; }

        /// <summary>
        /// Время первого появления для отсутствующих в приборе событий,
        /// выключения для прочих
        /// </summary>
        [Key, Column(Order = 2)]
        public DateTime tm { get; set; }

        /// <summary>
        /// Номер в прибора (если требуется)
        /// </summary>
        [Key, Column(Order = 3)]
        public short idx { get; set; }

        /// <summary>
        /// The '@' lets the C# keyword 'event' be used as the column name; the text is required and
        /// at most MAX_LENGTH characters.
        /// </summary>
        [StringLength(MAX_LENGTH), Required]
        public string @event { get; set; } 
        [StringLength(512)]
        public string info { get; set; }

        [ForeignKey("nodeId")]
        public virtual Node Node { get; set; }
    }

    /// <summary>
    /// Информация о файле архива ADS текущего прибора
    /// </summary>
    public class KnownADSFile
    {
        /// <summary>
        /// The hash is the whole key, so a given hash can be recorded only once and belongs to one
        /// node.
        /// </summary>
        [Key, StringLength(32)]
        public string hash { get; set; }

        [Required]
        public int nodeId { get; set; }

        /// <summary>
        /// Время загрузки файла 
        /// </summary>
        public DateTime loadTime { get; set; }

        [ForeignKey("nodeId")]
        public virtual Node Node { get; set; }
    }

    /// <summary>
    /// Узел учета
    /// </summary>
    public class Node
    {
        /// <summary>
        /// Not mapped itself; it is persisted through pollIntervalStr in the "pollInterval" column.
        /// The initializer value off is replaced by i1d in the protected constructor, and a node
        /// read from the database then gets the stored value through the pollIntervalStr setter.
        /// </summary>
        [NotMapped]
        public PollInterval pollInterval { get; set; } = PollInterval.off;
        /// <summary>
        /// Neither field is stored. When pollEnabled is false, PollHealth reports Disabled.
        /// </summary>
        [NotMapped]
        public int uiRowId = -1;
        [NotMapped]
        public bool pollEnabled = true;

        #region Базовые свойства
        [DisplayName("id"), Description("Внутренний идентификатор узла в базе данных")]
        public int id { get; set; }

        [DisplayName("Время"), Description("Время последнего изменения записи")]
        [DisplayFormat(DataFormatString = "dd.MM.yyyy HH:mm")]
        public DateTime? tm { get; set; }

        [Browsable(false)]
        public virtual ICollection<NodeProperty> Properties { get; set; }

        [Browsable(false)]
        public virtual ICollection<NodeTemplateBinding> TemplateBindings { get; set; }

        #region Ассоциация с клиентом
        [Required]
        public int clientId { get; set; }

        [ForeignKey("clientId")]
        public virtual Client Client { get; set; }

        [NotMapped, DisplayName("Абонент"), Description("Название организации-абонента")]
        [ImageIndex((int) NodeViewImageIndex.Client)]
        public String clientName { get { return this.Client?.name; } }
        #endregion

        /// <summary>
        /// Node names must be unique across the table (nodeUniqName).
        /// </summary>
        [Required, StringLength(64), Index("nodeUniqName", IsUnique = true), DisplayName("Узел"), Description("Имя узла учёта")]
        [ImageIndex((int) NodeViewImageIndex.Node)]
        [NameInReport("Название")]
        public string name { get; set; }
        #endregion
        
        #region Лист полей
        /// <summary>
        /// Explicitly loads every navigation property the node uses; the node must be tracked by
        /// ef. LoadPipes runs last because it copies the stored pipes into the fixed pipes array.
        /// </summary>
        public void FullLoad(PrologContext ef)
        {
            ef.Entry(this).Reference(x => x.Bus).Load();
            ef.Entry(this).Reference(x => x.Client).Load();
            ef.Entry(this).Reference(x => x.LastPoll).Load();
            ef.Entry(this).Reference(x => x.ActivePoll).Load();
            ef.Entry(this).Collection(x => x.Properties).Load();
            ef.Entry(this).Collection(x => x.TemplateBindings).Load();
            LoadPipes(ef);
        }

        /// <summary>
        /// Загружает трубопроводы из базы
        /// </summary>
        private void LoadPipes(PrologContext ef)
        {
            // Stored pipes are sorted by ord and put into slots in that order, so the slot is the
            // position in sorted order, not the ord value: ords 3 and 1 fill pipes[0] with ord 1
            // and pipes[1] with ord 3. Rows beyond MAX_PIPES are ignored, and slots with no row
            // keep the blank pipes made in the constructor.
            ef.Entry(this).Collection(x => x.pipeObjs).Load();
            if (pipeObjs != null)
            {
                List<Pipe> storedPipes = pipeObjs.ToList();
                storedPipes.Sort((x, y) => x.ord - y.ord);
                for (int i = 0; i < Math.Min(storedPipes.Count, pipes.Length); i++)
                    pipes[i] = storedPipes[i];
            }
        }

        public void SavePipes()
        {
            // Replaces the stored collection with all MAX_PIPES slots, blank ones included;
            // pipeObjs must already exist, set either by Node(Client) or by LoadPipes.
            pipeObjs.Clear();
            foreach (var p in pipes)
                pipeObjs.Add(p);
        }

        /// <summary>
        /// Конструктор карточки нового узла учета, ассоциированного с указанным абонентом
        /// </summary>
        public Node(Client client) : this()
        {
            // The parameterless constructor sets the defaults and the blank pipes; a new node has
            // no stored pipes yet.
            pipeObjs = new HashSet<Pipe>();
            // Both the navigation and the foreign key value are set, so the required clientId
            // holds the client's current id.
            Client = client;
            clientId = client.id;
            id = -1;
        }

        /// <summary>
        /// Конструктор для EF
        /// </summary>
        protected Node()
        {
            // Runs for every node, including those made by Create and by Node(Client). The default
            // read set holds all meter data types and is built with no meter, and the blank pipes
            // are numbered 1 to MAX_PIPES.
            Properties = new HashSet<NodeProperty>();

            var all = new List<MtrDataType>(MtrReadSet.All);
            readSet = new MtrReadSet(null, all).ToString();
            pollInterval = PollInterval.i1d;


            pipes = new Pipe[MAX_PIPES];
            for (int i = 0; i < pipes.Length; i++)
                pipes[i] = new Pipe(this, i + 1);
        }

        /// <summary>
        /// Создает узел учета соответствующего типа
        /// </summary>
        public static Node Create(Meter mtr)
        {
            // The measure kind chooses the subclass, and the meter's runtime type name is stored
            // in mtrType so that Meter can rebuild a meter from it through Meter.FromTypeString. A
            // node made here has no client and a null pipeObjs; any other kind throws
            // NotSupportedException.
            Node node = null;
            switch (mtr.MeasureKind)
            {
                case MeasureKind.T:
                    node = new NodeT() { mtrType = mtr.GetType().Name };
                    break;
                case MeasureKind.G:
                    node = new NodeG() { mtrType = mtr.GetType().Name };
                    break;
                case MeasureKind.E:
                    node = new NodeE() { mtrType = mtr.GetType().Name };
                    break;
                default:
                    throw new NotSupportedException();
            }
            return node;
        }
        #endregion
        #region Прибор
        /// <summary>
        /// mtrType and mtrId together must be unique (nodeUniqMtrId).
        /// </summary>
        [Required, StringLength(32), Index("nodeUniqMtrId", IsUnique = true, Order = 0), Browsable(false)]
        public string mtrType { get; set; }

        [NotMapped, DisplayName("Прибор"), Description("Тип прибора учёта"), ImageIndex((int) NodeViewImageIndex.Meter)]
        [NameInReport("Прибор.Тип")]
        public string meterName { get { return Meter?.Caption; } }

        /// <summary>
        /// Быстрый доступ к Meter
        /// </summary>
        [Browsable(false)]
        public Meter Meter
        {
            get
            {
                // Built from mtrType on first read and kept in the meter field for later reads.
                if (meter == null)
                    meter = Meter.FromTypeString(mtrType);
                return meter;
            }
        }
        private Meter meter;

        [StringLength(32), Description("Модель прибора")]
        [NameInReport("Прибор.Модель")]
        public string mtrModel { get; set; }

        [StringLength(64), Description("Серийный номер прибора")]
        [NameInReport("Прибор.Серийный")]
        public string mtrSerialNo { get; set; }

#pragma warning disable 414

        [NameInReport("Прибор.РасчСутки"), Description("Расчётные сутки (из настроек прибора)")]
        public byte? mtrRD { get; set; }

        [Required, StringLength(32), Index("nodeUniqMtrId", IsUnique = true, Order = 1), Description("Идентификатор прибора в системах сбора данных")]
        [NameInReport("Прибор.ИД")]
        [ImageIndex((int) NodeViewImageIndex.MeterId)]
        public string mtrId { get; set; }

#pragma warning restore 414
        [NameInReport("Прибор.РасчЧас"), Description("Расчётный час (из настроек прибора)")]
        public byte? mtrRH { get; set; }

        [DisplayFormat(DataFormatString="00"), NameInReport("Прибор.NT"), Description("Сетевой адрес прибора")]
        public byte? mtrNT { get; set; }

        [NameInReport("Прибор.КонецПоверки"), Description("Дата окончания поверки")]
        public DateTime? mtrEOV { get; set; }

        /// <summary>
        /// Stored as whole seconds: a ClockDiff of 1 minute 30.6 seconds is rounded by
        /// Convert.ToInt32 to 91 and read back as 00:01:31.
        /// </summary>
        [Column]
        private int? mtrClockDiff { get; set; }
        /// <summary>
        /// Разница между часами прибора и компьютера, осуществившего опрос
        /// </summary>
        [NotMapped, Description("Разница времени прибора и компьютера, осуществляющего опрос (дн.чч:мм:cc)")]
        public TimeSpan? ClockDiff
        {
            get
            {
                if (mtrClockDiff != null)
                    return new TimeSpan(0, 0, (int) mtrClockDiff);
                else
                    return null;
            }
            set
            {
                mtrClockDiff = value == null ? null : (int?) Convert.ToInt32(value.Value.TotalSeconds);
            }
        }
        #endregion

        #region Расположение
        /// <summary>
        /// This string is the mapped column: reading gives the interval's string form, or null if
        /// there is none, and writing parses it with PollInterval.FromString.
        /// </summary>
        [Column("pollInterval")]
        public string pollIntervalStr
        {
            get { return pollInterval?.ToString(); }
            set { pollInterval = PollInterval.FromString(value); }
        }
        [StringLength(256), Description("Адрес расположения узла учёта"), NameInReport("Адрес")]
        [ImageIndex((int) NodeViewImageIndex.Location)]
        public string location { get; set; }

        public int? busId { get; set; }
        [ForeignKey("busId")]
        public virtual Bus Bus { get; set; }
        /// <summary>
        /// These read through Bus, so they give null for a node with no bus or when Bus has not
        /// been loaded.
        /// </summary>
        [NotMapped]
        public String connType { get { if (Bus == null) return null; else return Bus.ConnectionType.GetDescription(); } }
        [NotMapped]
        public String connAddress { get { return Bus?.address; } }
        #endregion

        #region Договорные отношения
        [StringLength(256), Description("Снабжающая организация"), NameInReport("Снабжающая")]
        [ImageIndex((int) NodeViewImageIndex.Provider)]
        public string provider { get; set; }

        [StringLength(256), NameInReport("ДоговорНомер")]
        public string provContractName { get; set; }

        [NameInReport("ДоговорДата")]
        public DateTime? provContractDate { get; set; }
        #endregion

        #region Ответственные лица
        [StringLength(256), Description("Обслуживающая организация"), NameInReport("ОбслуживающаяОрг")]
        public string serviceCo { get; set; }

        [StringLength(256), Description("Лицо, ответственное за узел учёта"), NameInReport("Ответственный")]
        [ImageIndex((int) NodeViewImageIndex.Reponsible)]
        public string responsible { get; set; }

        [StringLength(256), Description("Инженер, обслуживающий узел учёта"), NameInReport("Инженер")]
        [ImageIndex((int) NodeViewImageIndex.Engineer)]
        public string engineer { get; set; }

        [NameInReport("Примечание")]
        public string comment { get; set; }
        #endregion

        #region Прочее
        [NameInReport("ДатаСледПоверки")]
        public DateTime? nextVerifyDate { get; set; }

        [StringLength(128), Description("Код узла учёта по классификации поставщика"), NameInReport("КодУзлаУчёта")]
        public string uuCode { get; set; }

        #region Опрос
        /// <summary>
        /// Read set stored as a string of at most 16 characters. ReadSet builds a new MtrReadSet
        /// from Meter and this string on each read, so changes to the returned object take effect
        /// only when it is assigned back.
        /// </summary>
        [Column, StringLength(16), Browsable(false)]
        public string readSet { get; private set; }
        [NotMapped]
        public MtrReadSet ReadSet
        {
            get
            {
                return new MtrReadSet(Meter, readSet);
            }
            set
            {
                readSet = value.ToString();
            }
        }

        [InverseProperty("Node")]
        public virtual ICollection<Poll> Polls { get; set; }

        public int? activePollId { get; set; }
        [ForeignKey("activePollId")]
        public virtual Poll ActivePoll { get; set; }

        public int? lastPollId { get; set; }
        [ForeignKey("lastPollId")]
        public virtual Poll LastPoll { get; set; }
        [NotMapped]
        public DateTime? lastPollTime
        {
            // Null when there is no last poll or when it has not ended.
            get { return LastPoll?.end == null ? (DateTime?) null : LastPoll.end.Value; }
        }

        [NotMapped]
        public NodePollHealth PollHealth
        {
            // Checks run in order: a disabled node is Disabled; an active poll with more than
            // MAX_NORMAL_TRYS tries is Problematic; otherwise lateness relative to the interval
            // decides. With a daily interval, a poll that ended 41 hours ago gives 41/24 ≈ 1.71,
            // which exceeds 1.7, so the node is Problematic, while 40 hours gives 1.67 and OK. A
            // node with no ended poll, or any exception, such as a null pollInterval, gives
            // Indeterminate.
            get
            {
                try
                {
                    if (!pollEnabled)
                        return NodePollHealth.Disabled;
                    // With no active poll the lifted comparison is false, so the check is skipped.
                    if (ActivePoll?.tryCount > MAX_NORMAL_TRYS)
                        return NodePollHealth.Problematic;
                    if (LastPoll?.end != null)
                    {
                        DateTime lastPollTime = LastPoll.end.Value;
                        TimeSpan span = DateTime.Now - lastPollTime;
                        if ((span.TotalHours / pollInterval.TimeSpan.TotalHours) > MAX_NORMAL_LATE_REL)
                            return NodePollHealth.Problematic;
                        return NodePollHealth.OK;
                    }
                }
                catch
                { }
                return NodePollHealth.Indeterminate;
            }
        }
        private const double MAX_NORMAL_LATE_REL = 1.7;
        private const int MAX_NORMAL_TRYS = 5;

        /// <summary>
        /// Рассчитывает время следующего опроса для ненулевого интервала (в синхр. времени прибора):
        /// </summary>
        private DateTime calcNextPoll()
        {
            // Works in meter time, the last poll end plus ClockDiff, to find the next boundary
            // after it, then moves back to computer time and adds a minute. A missing reporting
            // hour counts as 0 and a missing reporting day as 1.
            DateTime res;
            if (lastPollTime == null)
                return DateTime.MinValue;
            TimeSpan clockDiff = ClockDiff ?? new TimeSpan(0);
            int rh = mtrRH ?? 0;
            int rd = mtrRD ?? 1;

            DateTime lastPollMeterTime = lastPollTime.Value + clockDiff;
            // Hourly: truncate to the hour and add one, so a meter time of 10:25 gives 11:00.
            if (pollInterval == PollInterval.i1hr)
            {
                res = new DateTime(lastPollMeterTime.Year, lastPollMeterTime.Month, lastPollMeterTime.Day,
                                           lastPollMeterTime.Hour, 0, 0)
                                           .AddHours(1);
            }
            else if (pollInterval == PollInterval.i6hr || pollInterval == PollInterval.i12hr || pollInterval == PollInterval.i1d)
            {
                //-Вычисляем смещение от последнего суточного расчетного часа
                res = new DateTime(lastPollMeterTime.Year, lastPollMeterTime.Month, lastPollMeterTime.Day, rh, 0, 0);
                // Start at the reporting hour of the day of the last poll, go back a day if that
                // is still ahead, then step by the interval until past it. With rh 9, a 6-hour
                // interval and a last poll at 14:10, 09:00 steps to 15:00.
                if (res > lastPollMeterTime) res = res.AddDays(-1);
                while (res <= lastPollMeterTime)
                {
                    res += pollInterval.TimeSpan;
                }
            }
            else if (pollInterval == PollInterval.i1w || pollInterval == PollInterval.i2w || pollInterval == PollInterval.i1mon)
            {
                //-- Округляем до расчетного дня/часа
                res = new DateTime(lastPollMeterTime.Year, lastPollMeterTime.Month, rd, rh, 0, 0);
                // Start at the reporting day and hour of the last poll's month, go back a month if
                // that is still ahead, then add pollInterval.TimeSpan until past the last poll. A
                // reporting day the month lacks, such as 31 in April, makes the DateTime
                // constructor throw.
                if (res > lastPollMeterTime) res = res.AddMonths(-1);
                while (res <= lastPollMeterTime)
                {
                    res += pollInterval.TimeSpan;
                }
            }
            else if (pollInterval.TimeSpan.TotalHours < 1)
            {
                DateTime nd = lastPollTime.Value + pollInterval.TimeSpan;
                return new DateTime(nd.Year, nd.Month, nd.Day, 
                                    nd.Hour, nd.Minute, 0);
            }
            else
                throw new NotImplementedException(string.Format("неподдерживаемый интервал опроса: {0}", pollInterval));
            // Converts the boundary back to computer time and adds one minute, so a boundary at
            // 15:00 meter time with a clock difference of +2 minutes gives 14:59 computer time.
            return (res - clockDiff).AddMinutes(1);
        }

        [NotMapped]
        public DateTime? nextPollTime
        {
            get
            {
                if (pollInterval == PollInterval.off || lastPollTime == null)
                    return null;
                // cachedNextPollTime starts as DateTime.MinValue, so the first read always computes it. After
                // that it is recomputed only once a newer poll has ended after the cached time.
                if (cachedNextPollTime <= lastPollTime.Value)
                    cachedNextPollTime = calcNextPoll();
                return cachedNextPollTime;
            }
        }
        /// <summary>
        /// Holds the last result of calcNextPoll and is never written to the database.
        /// </summary>
        [NotMapped]	//Вычисляется при каждом опросе.
        private DateTime cachedNextPollTime;

        /// <summary>
        /// A node is polled only when it has a bus and its interval is not off.
        /// </summary>
        [NotMapped]
        public bool Pollable
        {
            get
            {
                return Bus != null && pollInterval != PollInterval.off;
            }
        }
        #endregion

        #region Конфиг прибора
        /// <summary>
        /// Fixes the length of the pipes array and so the most stored pipes LoadPipes will use.
        /// </summary>
        public const int MAX_PIPES = 6;

        [NameInReport("ДоговРасход")]
        public string contrFlow { get; set; }
        
        /// <summary>
        /// The stored pipes; the pipes array is the working copy, filled by LoadPipes and copied
        /// back by SavePipes.
        /// </summary>
        public virtual ICollection<Pipe> pipeObjs { get; set; }

        [NotMapped]
        public Pipe[] pipes { get; private set; }

        /// <summary>
        /// p1 to p6 give fixed access to the six slots of the pipes array, which the constructor
        /// always creates with MAX_PIPES entries.
        /// </summary>
        [NotMapped]
        public Pipe p1
        {
            get { return pipes[0]; }
            set { pipes[0] = value; }
        }
        [NotMapped]
        public Pipe p2
        {
            get { return pipes[1]; }
            set { pipes[1] = value; }
        }
        [NotMapped]
        public Pipe p3
        {
            get { return pipes[2]; }
            set { pipes[2] = value; }
        }
        [NotMapped]
        public Pipe p4
        {
            get { return pipes[3]; }
            set { pipes[3] = value; }
        }
        [NotMapped]
        public Pipe p5
        {
            get { return pipes[4]; }
            set { pipes[4] = value; }
        }
        [NotMapped]
        public Pipe p6
        {
            get { return pipes[5]; }
            set { pipes[5] = value; }
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// The node kind Create builds for MeasureKind.T; it adds the measurement scheme, contract load
    /// and the winter and summer formulas.
    /// </summary>
    public class NodeT : Node
    {
        #region Параметры ТВ
        [NameInReport("СхемаИзмерений")]
        public string provSchema { get; set; }
        [NameInReport("ДоговНагрузка")]
        public string contrLoad { get; set; }
        #endregion

        [NameInReport("ФормулаЗима")]
        public string frmWinter { get; set; }

        [NameInReport("ФормулаЛето")]
        public string frmSummer { get; set; }
    }

    /// <summary>
    /// The node kind Create builds for MeasureKind.G; it adds no fields of its own.
    /// </summary>
    public class NodeG : Node
    {
        
    }

    /// <summary>
    /// The node kind Create builds for MeasureKind.E; like NodeG, it adds no fields.
    /// </summary>
    public class NodeE : Node 
    { 
    }
}
