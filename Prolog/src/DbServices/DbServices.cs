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

    /// <summary>
    /// Index of a node table column's header image in MainForm.imagesForColumnHeaders.
    /// </summary>
    public enum NodeViewImageIndex
    {
        Client = 0,
        Node = 1,
        Meter = 2,
        MeterId = 3,
        Provider = 4,
        Reponsible = 5,
        Engineer = 6,
        Location = 7,
    }

    /// <summary>
    /// A column of a table that DbService creates.
    /// </summary>
    public class ColumnInfo
    {
        public string name;
        public string dataType;
        public bool nullable;
    }
}
