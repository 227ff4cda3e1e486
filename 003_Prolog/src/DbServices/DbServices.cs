using System;

namespace DbServices
{
    /// <summary>
    /// Bit values combine, so DeleteExistingRecords | BulkInsert is 3, and None (0) sets no bit.
    /// </summary>
    [Flags]
    public enum InsertFlags
    {
        None = 0,
        DeleteExistingRecords = 1,
        BulkInsert = 2,
    }

    public enum NodePollHealth
    {
        Indeterminate = 0,
        OK = 1,
        Problematic = 2,
        Disabled = 3,
    }

    public enum SummaryType
    {
        None = 0,
        Avg = 1,
        Sum = 2,
        Last = 3,
        NsUintOr = 4,
        NsStringBitsOr = 5,
    }
}
