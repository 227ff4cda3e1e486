using System.Data.Entity.Core.Metadata.Edm;

namespace SQLite.CodeFirst
{
    /// <summary>
    /// Interface that specifies the skeleton of a class that is used to generate SQLite Sql Statements
    /// </summary>
    public interface ISqlGenerator
    {
        /// <summary>
        /// Generates the Sql Required to create the SQLite database.
        /// </summary>
        /// <param name="storeModel">The store model.</param>
        /// <returns>A sql string of every table in an existing Entity Framework Model</returns>
        string Generate(EdmModel storeModel);
    }
}
