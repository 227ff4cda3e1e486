using Galsanor;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DbServices
{
    /// <summary>
    /// Описывает строку таблицы Property - перечень свойств узлов
    /// </summary>
    public class Property
    {
        /// <summary>
        /// Идентификатор свойства
        /// </summary>
        [Key]
        public int id { get; set; }

        /// <summary>
        /// Имя свойства - уникальный строковый идентификатор свойства узла
        /// </summary>
        [Index(IsUnique = true)]
        [StringLength(64)]
        [DisplayName("Свойство")]
        public string name { get; set; }

        /// <summary>
        /// Описание свойства
        /// </summary>
        [StringLength(1024)]
        [DisplayName("Описание")]
        public string description { get; set; }
    }
}
