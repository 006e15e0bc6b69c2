using System;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.Services;

namespace Sollador.DataSpider.WebStudio.Models.GlobalCustomLogic
{
    /// <summary>
    /// The shared (global) custom logic definitions a mapper block can point at by id.
    /// </summary>
    public interface IGlobalCustomLogicService : IService
    {
        /// <summary>
        /// The definitions the service already holds.
        /// </summary>
        IEnumerable<GlobalCustomLogicDefinitionNode> Definitions { get; }

        /// <summary>
        /// Fetches the content of one definition; the callback gets null when there is none.
        /// </summary>
        void GetDefinitionContentAsync(string definitionId, Action<GlobalCustomLogicDefinitionContent> callback);
    }

    /// <summary>
    /// One shared definition: its id, name, comment and its path (group path plus name).
    /// </summary>
    public class GlobalCustomLogicDefinitionNode
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }
        public GlobalCustomLogicDefinitionPath Path { get; set; }
    }

    /// <summary>
    /// A slash-separated path; Parent drops the last segment.
    /// </summary>
    public class GlobalCustomLogicDefinitionPath
    {
        private readonly string[] segments;

        public GlobalCustomLogicDefinitionPath(params string[] segments)
        {
            this.segments = segments;
        }

        public GlobalCustomLogicDefinitionPath Parent
        {
            get { return new GlobalCustomLogicDefinitionPath(segments.Length == 0 ? segments : segments[..^1]); }
        }

        public override string ToString()
        {
            return string.Join("/", segments);
        }
    }

    /// <summary>
    /// What a block needs of a definition's body: the number of its input handlers.
    /// </summary>
    public class GlobalCustomLogicDefinitionContent
    {
        public int InputHandlerCount { get; set; }
    }
}
