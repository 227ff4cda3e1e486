/*
 * Stages of a monitoring task, each carrying a Russian Description attribute.
 */
namespace Prolog
{
    public enum MonitorTaskState
    {
        /// <summary>
        /// Unknown is explicitly zero, so a default-initialized value reads as Unknown.
        /// </summary>
        [System.ComponentModel.Description("---")]
        Unknown = 0,

        [System.ComponentModel.Description("ожидание")]
        Idle,

        [System.ComponentModel.Description("соединение")]
        Connecting,


        [System.ComponentModel.Description("опрос")]
        Polling,


        [System.ComponentModel.Description("обработка")]
        ProcessingResults
    }
}
