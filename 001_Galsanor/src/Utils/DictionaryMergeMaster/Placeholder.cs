namespace Galsanor.Utils.DictionaryMergeMaster
{
	/// <summary>
	/// The program imports this namespace (TemplateManager.cs) but uses no type of it; a namespace
	/// of another assembly exists only while it holds a type.
	/// </summary>
	public static class Placeholder
	{
	}
}
