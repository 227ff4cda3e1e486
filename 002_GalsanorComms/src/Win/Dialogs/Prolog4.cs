namespace Galsanor.Comms.Win.Dialogs.Prolog4 {
    // Gives the namespace imported by the app's ManualReader.cs content; the read dialogs
    // themselves are app types.
    internal static class NamespaceAnchor {
    }
}
