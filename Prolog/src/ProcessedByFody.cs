/// <summary>
/// Holds two internal constant version strings named for the weaving tools.
/// </summary>
internal class ProcessedByFody
{
    internal const string FodyVersion = "6.0.0.0";
    internal const string Costura = "4.1.0.0";
}
