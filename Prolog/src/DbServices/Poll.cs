using Prolog;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galsanor;
using Galsanor.WinUtils;

namespace DbServices
{
    /// <summary>
    /// Описывает строку таблицы Polls - опрос узла обмена.
    /// </summary>
    public class Poll
    {
        /// <summary>
        /// Идентификатор записи - первичный ключ
        /// </summary>
        [Key]
        public int id { get; set; }

        /// <summary>
        /// Идентификатор узла. Ссылка на внешнюю таблицу
        /// </summary>
        [Required]
        [Index("IX_nb", Order = 0, IsUnique = true)]
        public int nodeId { get; set; }

        /// <summary>
        /// Дата и время начала опроса
        /// </summary>
        [Required]
        [Index("IX_nb", Order = 1, IsUnique = true)]
        public DateTime begin { get; set; }

        /// <summary>
        /// Дата и время окончания опроса.
        /// </summary>
        public DateTime? end { get; set; }

        /// <summary>
        /// Идентификатор компьютера.
        /// </summary>
        [StringLength(64)]
        public string comp { get; set; }

        /// <summary>
        /// Количество попыток опроса
        /// </summary>
        public int tryCount { get; set; }

        /// <summary>
        /// Дата и время последней попытки опроса (может быть без сопутствующего обмена)
        /// </summary>
        [NotMapped]
        public DateTime? lastTryTime { get; set; }

        /// <summary>
        /// Количество отправленных байт при опросе. 0 - если данных нет.
        /// </summary>
        public int bytesSent { get; set; }

        /// <summary>
        /// Количество полученных байт при опросе. 0 - если данных нет.
        /// </summary>
        public int bytesRcvd { get; set; }

        /// <summary>
        /// Количество посланных команд (при опросе).
        /// </summary>
        public int pktsSent { get; set; }

        /// <summary>
        /// Количество принятых ответов (при опросе).
        /// </summary>
        public int pktsRcvd { get; set; }

        /// <summary>
        /// Количество таймаутов - глюков со связью, не отвечающими устройствами.
        /// </summary>
        public int errTimeouts { get; set; }

        /// <summary>
        /// Количество глюков побитовой передачи ответов.
        /// </summary>
        public int errCrcs { get; set; }

        /// <summary>
        /// Ошибок при парсинге ответов (симптом неустойчивой работы оборудования на стороне узла).
        /// </summary>
        public int errsOther { get; set; }

        /// <summary>
        /// Связанный объект, узел обмена, к которому относится опрос.
        /// </summary>
        [ForeignKey("nodeId")]
        public virtual Node Node { get; set; }

        #region Производные, не хранимые (или производные от них) свойства
        /// <summary>
        /// Опрос закончен
        /// </summary>
        [NotMapped]
        public bool Done => end != null && end != DateTime.MinValue;

#endregion

        /// <summary>
        /// Отладочный вывод
        /// </summary>
        public override string ToString() => $"id={id} nodeId={nodeId} begin={begin}";
    }
}
