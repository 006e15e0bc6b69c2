/*
 * Decides whether a user may read, write or execute an entry from Unix-style mode bits in its
 * EntryInfo, and renders those bits as a nine-character string. Each Can check grants access at
 * once to a root user. It then grants access to the matching owner when the owner bit is set, to a
 * member of the entry's group when the group bit is set, and finally to anyone when the others bit
 * is set. The classes are tried independently, so a user denied by their own class can still pass
 * through a later one. Each single-bit test parses an octal literal with Convert.ToInt32(..., 8).
 */
using System;
using Sollador.DataSpider.WebStudio.Models.Auth;
using System.Text;

namespace Sollador.DataSpider.WebStudio.Models.FileSystem
{
    public static class FilePermission
    {
        /// <summary>
        /// Reads file.EntryInfo up to three times, so the entry's EntryInfo must be set.
        /// </summary>
        public static bool CanRead(DSUser user, Entry file)
        {
            if (user.IsRoot) 
            {
                return true;
            }

            // With mode 0604 (388), the owner passes here; a group member fails the 040 test but
            // still passes at the others bit.
            if (user.IsSameUser(file.EntryInfo.Owner) && UserCanRead(file.EntryInfo.Mode))
            {
                return true;
            }

            if (user.ContainsGroup(file.EntryInfo.Group) && GroupCanRead(file.EntryInfo.Mode))
            {
                return true;
            }

            if (OthersCanRead(file.EntryInfo.Mode))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same order of checks as CanRead, using the 2 bit of each triad.
        /// </summary>
        public static bool CanWrite(DSUser user, Entry file)
        {
            if (user.IsRoot) 
            {
                return true;
            }

            if (user.IsSameUser(file.EntryInfo.Owner) && UserCanWrite(file.EntryInfo.Mode))
            {
                return true;
            }

            if (user.ContainsGroup(file.EntryInfo.Group) && GroupCanWrite(file.EntryInfo.Mode))
            {
                return true;
            }

            if (OthersCanWrite(file.EntryInfo.Mode))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same order again, using the 1 bit of each triad.
        /// </summary>
        public static bool CanExecute(DSUser user, Entry file)
        {
            if (user.IsRoot) 
            {
                return true;
            }

            if (user.IsSameUser(file.EntryInfo.Owner) && UserCanExecute(file.EntryInfo.Mode))
            {
                return true;
            }

            if (user.ContainsGroup(file.EntryInfo.Group) && GroupCanExecute(file.EntryInfo.Mode))
            {
                return true;
            }

            if (OthersCanExecute(file.EntryInfo.Mode))
            {
                return true;
            }

            return false;
        }

        public static bool UserCanRead(int permission)
        {
            // Octal 0400 is 256, the owner read bit; 0200 and 0100 below are 128 and 64.
            return (permission & Convert.ToInt32("0400", 8)) != 0;
        }

        public static bool UserCanWrite(int permission)
        {
            return (permission & Convert.ToInt32("0200", 8)) != 0;
        }

        public static bool UserCanExecute(int permission)
        {
            return (permission & Convert.ToInt32("0100", 8)) != 0;
        }

        public static bool GroupCanRead(int permission)
        {
            // The group bits 040, 020 and 010 are 32, 16 and 8.
            return (permission & Convert.ToInt32("040", 8)) != 0;
        }

        public static bool GroupCanWrite(int permission)
        {
            return (permission & Convert.ToInt32("020", 8)) != 0;
        }

        public static bool GroupCanExecute(int permission)
        {
            return (permission & Convert.ToInt32("010", 8)) != 0;
        }

        public static bool OthersCanRead(int permission)
        {
            // The others bits 04, 02 and 01 are 4, 2 and 1.
            return (permission & Convert.ToInt32("04", 8)) != 0;
        }

        public static bool OthersCanWrite(int permission)
        {
            return (permission & Convert.ToInt32("02", 8)) != 0;
        }

        public static bool OthersCanExecute(int permission)
        {
            return (permission & Convert.ToInt32("01", 8)) != 0;
        }

        public static string ToString(int permission)
        {
            // Always nine characters, owner then group then others, each r, w or x when set and -
            // when not; e.g. 0754 (492) gives "rwxr-xr--". Bits above 0777 never reach the output.
            var sb = new StringBuilder();
            if (UserCanRead(permission)) {
                sb.Append("r");
            }
            else {
                sb.Append("-");
            }
            if (UserCanWrite(permission)) {
                sb.Append("w");
            }
            else {
                sb.Append("-");
            }
            if (UserCanExecute(permission)) {
                sb.Append("x");
            }
            else {
                sb.Append("-");
            }

            if (GroupCanRead(permission)) {
                sb.Append("r");
            }
            else {
                sb.Append("-");
            }
            if (GroupCanWrite(permission)) {
                sb.Append("w");
            }
            else {
                sb.Append("-");
            }
            if (GroupCanExecute(permission)) {
                sb.Append("x");
            }
            else {
                sb.Append("-");
            }

            if (OthersCanRead(permission)) {
                sb.Append("r");
            }
            else {
                sb.Append("-");
            }
            if (OthersCanWrite(permission)) {
                sb.Append("w");
            }
            else {
                sb.Append("-");
            }
            if (OthersCanExecute(permission)) {
                sb.Append("x");
            }
            else {
                sb.Append("-");
            }

            return sb.ToString();
            
        }
    }
}
