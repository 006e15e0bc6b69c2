/*
 * Project access rights as bit flags; for example, Read|Write|Deploy is 7.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.Project
{
    [Flags]
    public enum ProjectPermission
    {
        Read   = 1,
        Write  = 2,
        Deploy = 4
    }
}
