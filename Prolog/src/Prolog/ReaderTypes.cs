using System;

// Structs, enums, etc used by readers that depend upon the library only.
// Some may contain references to specific readers.
namespace Prolog
{
    public enum ReportType
    {
        Undefined = 0,
        [System.ComponentModel.Description("Месячный")]
        Month = 1,
        [System.ComponentModel.Description("Суточный")]
        Day = 2
    }

    public delegate System.DateTime ArchiveEndingGetterDelegate(Galsanor.Meters.Meter mtrType, string mtrID, MtrDataType archiveType) ;


    /// <summary>
    /// Handlers must assign both out values before returning; the nullable timestamp allows a
    /// result with no stored value.
    /// </summary>
    public delegate void MeterParamsFinderDelegate(Galsanor.Meters.Meter mtrType, string mtrID, string mtrParamsHash, out int nodeId, out DateTime? knownDbTimestamp ) ;


    public enum ReportIntervalMode 
    {
        Fixed = 0,
        Free = 1
    }


    /// <summary>
    /// Operations that can be performed over an ADS link
    /// </summary>
    public enum AdsOperation
    {
        /// <summary>
        /// idle is zero, so a default AdsOperation means no operation.
        /// </summary>
        idle = 0,
        readDir,
        readFile,
        erase
    }

    public delegate void AdsProgressDelegate(AdsLink sender, AdsOperation currentAdsOperation, int progress);

    public enum ReaderState
    {
        Idle = 0,
        Reading
    }

    public enum ReaderResult
    {
        /// <summary>
        /// Undefined is -1 so that zero, and therefore any default-initialized ReaderResult, reads
        /// as OK.
        /// </summary>
        Undefined = -1,
        OK = 0,
        CriticalFail = 1,
        Error = 2,
        Cancelled = 3
    }
}
