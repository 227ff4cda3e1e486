namespace SQLite.CodeFirst.Statement
{
    /// <summary>
    /// Used to generate the Create String Statement
    /// </summary>
    public interface IStatement
    {
        /// <summary>
        /// Generates the Create String Statement
        /// </summary>
        string CreateStatement();
    }
}
