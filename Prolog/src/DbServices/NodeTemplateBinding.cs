using Galsanor;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DbServices
{
    /// <summary>
    /// Описывает строку таблицы NodeTemplateBinding - привязку шаблонов к узлам
    /// </summary>
    public class NodeTemplateBinding
    {
        /// <summary>
        /// Идентификатор в таблице привязки шаблонов
        /// </summary>
        [Key]
        public int id { get; set; }

        /// <summary>
        /// Имя шаблона
        /// </summary>
        [Index("nb", IsUnique = true, Order = 0)]
        public string templateName { get; set; }

        /// <summary>
        /// Идентификатор узла, настраиваемого по шаблону
        /// </summary>
        [Index("nb", IsUnique = true, Order = 1)]
        public int nodeId { get; set; }

        /// <summary>
        /// Комментарий
        /// </summary>
        [StringLength(1024)]
        public string Comment{ get; set; }

        /// <summary>
        /// Ссылка на узел
        /// </summary>
        [ForeignKey("nodeId")]
        public virtual Node Node { get; set; }
    }
}
