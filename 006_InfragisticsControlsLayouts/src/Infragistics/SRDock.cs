using System.Resources;

namespace Infragistics 
{
	/// <summary>
	/// Preliminary class. May be changed or removed in a future release.
	/// </summary>
	internal class SRDock
	{
		#region Methods

		/// <summary>
        /// Preliminary method. May be changed or removed in a future release.
		/// </summary>
		/// <param name="resourceName">Preliminary docs</param>
		/// <returns></returns>
		public static string GetString(string resourceName)
		{
			// Forwards to the global SR lookup, so unknown names behave however SR handles them.
			return global::SR.GetString(resourceName);
		}

		#endregion Methods
	}
}
