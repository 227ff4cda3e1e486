namespace SQLite.CodeFirst
{
    /// <summary>
    /// Specifies the SQLite Collation required for the datatype
    /// </summary>
    public enum CollationFunction
    {
        /// <summary>
        /// No Collation Function
        /// </summary>
        None,

        /// <summary>
        /// Trim operation
        /// </summary>
        RTrim,

        /// <summary>
        /// Case insensitive comparison
        /// </summary>
        NoCase,

        /// <summary>
        /// Binary comparison
        /// </summary>
        Binary,

        /// <summary>
        /// A Custom Collation
        /// </summary>
        Custom,
        //see https://www.sqlite.org/datatype3.html section 7
    }
}
