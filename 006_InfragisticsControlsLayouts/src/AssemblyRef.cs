/// <summary>
/// Constants that give the assembly its name, product and description text.
/// </summary>
internal class AssemblyRef
{
	/// <summary>The full name of the assembly built from this source.</summary>
	internal const string AssemblyName = "DalbeLor.Controls.Layouts.XamDockManager.v11.1";

	/// <summary>The product this version of the assembly is distributed with.</summary>
	internal const string AssemblyProduct = "Infragistics NetAdvantage for Silverlight";

	/// <summary>The default description of the control set in this version.</summary>
	internal const string AssemblyDescriptionBase = "Infragistics XamDockManager for Silverlight";

	/* An empty string for the release build. This is appended to the AssemblyDescriptionBase. */
	internal const string Configuration = "";
	
	/* An empty string for the release build. */
	internal const string ProductTitleSuffix = ""; 

	/* The file name of the assembly built from this source is comprised of the product prefix and the version suffix. */
	internal const string AssemblyNamePrefix = "DalbeLor";
	/// <summary>
	/// Joined after AssemblyNamePrefix to make the assembly file name.
	/// </summary>
	internal const string AssemblyNameSuffix = ".v11.1";
}
