using SQLite.CodeFirst.Statement;

namespace SQLite.CodeFirst.Builder
{
    /// <summary>
    /// Interface that specifies the method BuildStatement()
    /// </summary>
    /// <typeparam name="TStatement">A class that implements the IStatement interface</typeparam>
    internal interface IStatementBuilder<out TStatement> where TStatement :IStatement
    {
        /// <summary>
        /// Builds and returns an object of the type of TStatement
        /// </summary>
        /// <returns>An object of the type of TStatement</returns>
        TStatement BuildStatement();
    }
}
