namespace SQLite.CodeFirst
{
    /// <summary>
    /// Specifies the method to take if there is a constraint violation
    /// </summary>
    public enum OnConflictAction
    {
        /// <summary>
        /// No action would be added to constraint
        /// </summary>
        None,

        /// <summary>
        /// When a constraint violation occurs, an immediate ROLLBACK occurs, thus ending the current transaction, and the command aborts with a return code of SQLITE_CONSTRAINT. If no transaction is active (other than the implied transaction that is created on every command) then the ROLLBACK resolution is the same as the ABORT resolution.
        /// </summary>
        Rollback,

        /// <summary>
        /// When a constraint violation occurs, the command backs out any prior changes it might have made and aborts with a return code of SQLITE_CONSTRAINT. But no ROLLBACK is executed so changes from prior commands within the same transaction are preserved. This is the default behavior.
        /// </summary>
        Abort,

        /// <summary>
        /// When a constraint violation occurs, the command aborts with a return code SQLITE_CONSTRAINT. But any changes to the database that the command made prior to encountering the constraint violation are preserved and are not backed out. For example, if an UPDATE statement encountered a constraint violation on the 100th row that it attempts to update, then the first 99 row changes are preserved but changes to rows 100 and beyond never occur.
        /// </summary>
        Fail,

        /// <summary>
        /// When a constraint violation occurs, the one row that contains the constraint violation is not inserted or changed. But the command continues executing normally. Other rows before and after the row that contained the constraint violation continue to be inserted or updated normally. No error is returned when the ON CONFLICT ignore conflict resolution strategy is used.
        /// </summary>
        Ignore,

        /// <summary>
        /// When a UNIQUE or PRIMARY KEY constraint violation occurs, the REPLACE algorithm deletes pre-existing rows that are causing the constraint violation prior to inserting or updating the current row and the command continues executing normally. If a NOT NULL constraint violation occurs, the REPLACE conflict resolution replaces the NULL value with the default value for that column, or if the column has no default value, then the ABORT algorithm is used. If a CHECK constraint violation occurs, the REPLACE conflict resolution algorithm always works like ABORT.
        /// </summary>
        Replace
    }
}
