/*
 * Wraps a permission mask and converts between modes and masks in octal, using 0666 as the file
 * base and 0777 as the directory base.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.Auth
{
	public class Umask
	{
		private readonly int mode;

		public Umask(int mode)
		{
			this.mode = mode;
		}

		public int Mode
		{
			get
			{
				return mode;
			}
		}

		public static int DefaultMode
		{
			get
			{
				return Convert.ToInt32("022", 8);
			}
		}

		public static int ToUmask(int mode)
		{
			// Example: ToUmask(0644) is 0666 ^ 0644, which gives 022.
			return Convert.ToInt32("0666", 8) ^ (mode & Convert.ToInt32("0666", 8));
		}

		public static int ToFileMode(int mask)
		{
			// Example: ToFileMode(022) gives 0644, and ToDirMode(022) gives 0755.
			return Convert.ToInt32("0666", 8) & ~mask;
		}

		public static int ToDirMode(int mask)
		{
			return Convert.ToInt32("0777", 8) ^ mask;
		}
	}
}
