/*
 * Converts a mount type into the short type string used when building a Mount.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Mount {
    public static class MountTypeUtil {
        /// <summary>
        /// For example, DBFS yields "dbfs". Any value outside the three mapped cases throws an
        /// ArgumentException that names the value.
        /// </summary>
        public static String ConvertToString(MountType mountType) {
            switch (mountType) {
                case MountType.ExtendedLFS:
                    return "elfs";
                case MountType.DBFS:
                    return "dbfs";
                case MountType.SimpleLFS:
                    return "slfs";
                default:
                    throw new ArgumentException(String.Format("Unknown MountType: {0}", mountType));
            }
        }
    }
}
