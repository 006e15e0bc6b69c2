/*
 * A plain mutable settings holder with no logic, pairing a same-project flag with script and
 * service name strings and a manual IO flag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Infragistics.Controls.Interactions;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
	public class ScriptCallConfig
	{
		/// <summary>
		/// Nothing here ties this flag to which name fields are filled; callers must keep them
		/// consistent.
		/// </summary>
		public bool SameProject { get; set; }

		public string ScriptNameInProject { get; set; }

		public string ServiceName { get; set; }

		public string ScriptNameInService { get; set; }

		public bool IoManualSetting { get; set; }
	}
}
