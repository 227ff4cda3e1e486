using Prolog;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DbServices
{
    /// <summary>
    /// Описывает строку таблицы NodeProperty
    /// </summary>
    public class NodeProperty
    {
        /// <summary>
        /// Идентификатор узла.
        /// </summary>
        [Key]
        [Column(Order = 0)]
        public int nodeId { get; set; }

        /// <summary>
        /// Идентификатор свойства.
        /// </summary>
        [Key]
        [Column(Order = 1)]
        public int propId { get; set; }

        /// <summary>
        /// Значение свойства. Пустые значения не допускаются.
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        [StringLength(1024)]
        public string value { get; set; }

        /// <summary>
        /// Узел, к которому относится данное свойство. Связь по внешнему ключу.
        /// </summary>
        [ForeignKey("nodeId")]
        public virtual Node Node { get; set; }

        /// <summary>
        /// Свойство, значение которого представлено данным объектом. Связь по внешнему ключу.
        /// </summary>
        [ForeignKey("propId")]
        public virtual Property Property { get; set; }
    }
}
