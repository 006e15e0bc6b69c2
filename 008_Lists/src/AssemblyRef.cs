/// <summary>
/// Groups compile-time string constants naming the assembly, its prefix and suffix, its product and
/// description text, and its configuration and title suffix.
/// </summary>
internal class AssemblyRef
{
    internal const string AssemblyName = "DalbeLor.Controls.Lists.XamTileView.v11.1";
    internal const string AssemblyProduct = "Infragistics NetAdvantage for Silverlight";
    internal const string AssemblyDescriptionBase = "Infragistics XamTileView for Silverlight";
    internal const string Configuration = "";
    internal const string ProductTitleSuffix = "";
    internal const string AssemblyNamePrefix = "DalbeLor";
    internal const string AssemblyNameSuffix = ".v11.1";
}
