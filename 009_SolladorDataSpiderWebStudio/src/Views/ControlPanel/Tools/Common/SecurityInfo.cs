/*
 * Converts read and write checkboxes for owner, group and others into an octal Unix-style
 * permission number.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Common {
	public class SecurityInfo {
		public string Owner { get; set; }
		public string Group { get; set; }
		public int Mode { get; set; }

		/// <summary>
		/// In each array, element 1 is the read flag and element 2 is the write flag; element 0 is
		/// not read. Each element must be "true" or "false", or bool.Parse throws. Execute bits are
		/// never set. For example, owner read and write plus group read give 0400 + 0200 + 040 =
		/// 256 + 128 + 32 = 416, which is octal 0640.
		/// </summary>
		public static int CalculateMode(string[] owner, string[] group, string[] others) {
			int mode = 0;

			if (bool.Parse(owner[1])) mode += Convert.ToInt32("0400", 8);
			if (bool.Parse(owner[2])) mode += Convert.ToInt32("0200", 8);
			if (bool.Parse(group[1])) mode += Convert.ToInt32("040", 8);
			if (bool.Parse(group[2])) mode += Convert.ToInt32("020", 8);
			if (bool.Parse(others[1])) mode += Convert.ToInt32("04", 8);
			if (bool.Parse(others[2])) mode += Convert.ToInt32("02", 8);

			return mode;
		}
	}
}
