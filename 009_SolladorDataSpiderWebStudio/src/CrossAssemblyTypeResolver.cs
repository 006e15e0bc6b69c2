using System;
using System.Reflection;

namespace Sollador.DataSpider.WebStudio
{
	/// <summary>
	/// Resolves type names that may live in the designer, mapper or HTML builder assemblies as well as the
	/// calling assembly.
	/// </summary>
	public class CrossAssemblyTypeResolver
	{
		/// <summary>
		/// The assemblies load once, when the type is first used; a load failure surfaces as a
		/// type initializer exception.
		/// </summary>
		private static readonly Assembly[] assemblies = new Assembly[]
			{
				Assembly.Load("WebStudio.Designer, Version=1.0.0.0, Culture=\"\", PublicTokenKey=null"),
				Assembly.Load("WebStudio.Mapper, Version=1.0.0.0, Culture=\"\", PublicTokenKey=null"),
				Assembly.Load("WebStudio.HtmlBuilder, Version=1.0.0.0, Culture=\"\", PublicTokenKey=null") };

		/// <summary>
		/// The calling assembly and core library are searched first, then the listed assemblies in
		/// order. The first match wins, and null is returned if nothing matches.
		/// </summary>
		public static Type GetType(string typeName)
		{
			Type result = Type.GetType(typeName);
			if (result != null)
				return result;
			foreach (Assembly assembly in assemblies)
			{
				result = assembly.GetType(typeName);
				if (result != null)
					return result;
			}
			return result;
		}

	}
}
