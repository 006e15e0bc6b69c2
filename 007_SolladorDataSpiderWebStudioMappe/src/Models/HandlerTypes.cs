/*
 * Translates the handler type names sent by the server into HandlerType values through a fixed
 * lookup table.
 */
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
    /// <summary>
    /// Maps handler type names from the server to HandlerType. An unknown name throws
    /// KeyNotFoundException.
    /// </summary>
    public static class HandlerTypes
    {
        private static Dictionary<string, HandlerType> name2TypeTable;

        /// <summary>
        /// The lookup is case-sensitive, so "Loop" is not found even though "loop" is; a null name
        /// makes the dictionary throw ArgumentNullException.
        /// </summary>
        public static HandlerType GetHandlerType(string name)
        {
            return name2TypeTable[name];
        }

        static HandlerTypes()
        {
            // Filled once by the static constructor before first use, with one entry for each of
            // the twelve names.
            name2TypeTable = new Dictionary<string, HandlerType>
            {
                {"none", HandlerType.None},
                {"loop", HandlerType.Loop},
                {"loop_base", HandlerType.LoopBase},
                {"key", HandlerType.Key},
                {"condition", HandlerType.Condition},
                {"number", HandlerType.Number},
                {"string", HandlerType.String},
                {"date", HandlerType.Date},
                {"boolean", HandlerType.Boolean},
                {"node", HandlerType.Node},
                {"null", HandlerType.Null},
                {"all", HandlerType.All},
            };
        }
    }
}
