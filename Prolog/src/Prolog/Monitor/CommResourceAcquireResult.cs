namespace Prolog.Monitor
{
    public enum CommResourceAcquireResult
    {
        /// <summary>
        /// OK is implicitly zero, so an unassigned result reads as success.
        /// </summary>
        OK,
        Busy,           // Resource not OK to be acquired, someone using it.
        Unavailable     // Resource does not exist at all.
    }
}
