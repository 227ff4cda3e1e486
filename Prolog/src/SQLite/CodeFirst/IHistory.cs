using System;

namespace SQLite.CodeFirst
{
    /// <summary>
    /// Interface that supplies the properties that need to be defined in the history entity
    /// </summary>
    public interface IHistory
    {
        /// <summary>
        /// Primary key
        /// </summary>
        int Id { get; set; }
        
        /// <summary>
        /// The hash of your Entity Framework model
        /// </summary>
        string Hash { get; set; }

        /// <summary>
        /// Database name
        /// </summary>
        string Context { get; set; }

        /// <summary>
        /// Date and time the record was created
        /// </summary>
        DateTime CreateDate { get; set; }
    }
}
