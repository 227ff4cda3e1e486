using Prolog;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DbServices
{
    /// <summary>
    /// Описывает нитку точки поставки. Входит в состав точки поставки (<see cref="Node"/>).
    /// </summary>
    public class Pipe
    {
        /// <summary>
        /// Создает сущность <see cref="Pipe"/>.
        /// </summary>
        public Pipe()
        {
            // Entity Framework builds entities through this constructor and then fills the columns
            // from the row. Until then, -1 marks both fields as unset; real ordinals start at 1.
            nodeId = ord = -1;
        }

        /// <summary>
        /// Создает сущность <see cref="Pipe"/>.
        /// </summary>
        /// <param name="node">Узел, к которому относится нитка (<see cref="Node"/>).</param>
        /// <param name="ordinal">Порядковый номер нитки 1..n.</param>
        public Pipe(Node node, int ordinal)
        {
            // The navigation reference is kept as well as the key. If the node has not been saved
            // yet, its id can still be the default 0, and the reference lets Entity Framework link
            // the rows on save.
            Node = node;
            // The node must not be null, since its id is read here.
            nodeId = node.id;
            // The pair (nodeId, ord) is unique through IX_pn, so a second pipe with the same
            // ordinal on the same node fails on insert.
            ord = ordinal;
        }

        /// <summary>
        /// Идентификатор в таблице
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// Ссылка на id узла обмена - внешний ключ.
        /// </summary>
        [Required]
        [Index("IX_pn", Order = 0, IsUnique = true)]
        public int nodeId { get; set; }

        /// <summary>
        /// порядковый номер нитки (1..n)
        /// </summary>
        [Required]
        [Index("IX_pn", Order = 1, IsUnique = true)]
        public int ord { get; set; }

        /// <summary>
        /// Свойство нитки: диаметр
        /// </summary>
        [NameInReport("Диаметр")]
        public int? dn { get; set; }

        /// <summary>
        /// Свойство нитки: максимальный расход
        /// </summary>
        [NameInReport("МаксРасход")]
        public float? gMax { get; set; }

        /// <summary>
        /// Свойство нитки: минимальный расход
        /// </summary>
        [NameInReport("МинРасход")]
        public float? gMin { get; set; }

        /// <summary>
        /// Свойство нитки: тип датчика расхода
        /// </summary>
        [NameInReport("ДатчикРасхода")]
        public string vType { get; set; }

        /// <summary>
        /// Свойство нитки: дата окончания действия поверки датчика расхода
        /// </summary>
        [NameInReport("ДрКП")]
        [Description("Дата окончания поверки")]
        public DateTime? vEOV { get; set; }

        /// <summary>
        /// Свойство нитки: цена импульса датчика расхода
        /// </summary>
        [NameInReport("ДрЦенаИмпульса")]
        public float? vC { get; set; }

        /// <summary>
        /// Свойство нитки: единицы измерения цены импульса датчика расхода
        /// </summary>
        [NameInReport("ДрЦенаИмпульсаЕИ")]
        [Description("Единицы измерения цены импульса датчика расхода")]
        public string vCEU { get; set; }

        /// <summary>
        /// Свойство нитки: уровень точности датчика расхода
        /// </summary>
        [NameInReport("ДрУровень")]
        [Description("Уровень точности датчика расхода")]
        public string vPL { get; set; }

        /// <summary>
        /// Свойство нитки: тип датчика температуры
        /// </summary>
        [NameInReport("ДатчикТемпературы")]
        public string tType { get; set; }

        /// <summary>
        /// Свойство нитки: дата окончания действия поверки датчика температуры
        /// </summary>
        [NameInReport("ДтКП")]
        [Description("Дата окончания поверки")]
        public DateTime? tEOV { get; set; }

        /// <summary>
        /// Свойство нитки: градуировка датчика температуры
        /// </summary>
        [NameInReport("ДтГрад")]
        [Description("Градуировка датчика температуры")]
        public string tS { get; set; }

        /// <summary>
        /// Свойство нитки: класс точности датчика температуры
        /// </summary>
        [NameInReport("ДтУТ")]
        [Description("Уровень точности датчика температуры")]
        public string tPL { get; set; }

        /// <summary>
        /// Свойство нитки: тип датчика давления
        /// </summary>
        [NameInReport("ДатчикДавления")]
        public string pType { get; set; }

        /// <summary>
        /// Свойство нитки: дата окончания действия поверки датчика давления
        /// </summary>
        [NameInReport("ДдКП")]
        [Description("Дата окончания поверки")]
        public DateTime? pEOV { get; set; }

        /// <summary>
        /// Свойство нитки: верхний предел датчика давления
        /// </summary>
        [NameInReport("ДдВП")]
        [Description("Верхний предел датчика давления")]
        public string pMax { get; set; }

        /// <summary>
        /// Свойство нитки: единицы измерения датчика давления
        /// </summary>
        [NameInReport("ДдЕИ")]
        [Description("Единицы измерения датчика давления")]
        public string pEU { get; set; }

        /// <summary>
        /// Свойство нитки: класс точности датчика давления
        /// </summary>
        [NameInReport("ДдУТ")]
        [Description("Уровень точности датчика давления")]
        public string pPL { get; set; }

        /// <summary>
        /// Ссылка на сущность - точку поставки.
        /// </summary>
        [ForeignKey("nodeId")]
        public virtual Node Node { get; set; }
    }
}
