using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace SQLite.CodeFirst
{
    /// <summary>
    /// The interface that supplies the ability to create a database
    /// </summary>
    public interface IDatabaseCreator
    {
        /// <summary>
        /// Creates the database from current entity framework model 
        /// including foreign key constraints
        /// </summary>
        /// <param name="db">The database to create the object in</param>
        /// <param name="model">The EntityFramework code first model to base the creation off of</param>
        void Create(Database db, DbModel model);
    }
}
