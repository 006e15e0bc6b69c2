/*
 * Global schema operations: upsert, read, list, delete and update schemas, check write access,
 * find referring project paths, and record update logs.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Models.GlobalSchema;
using Sollador.DataSpider.Framework.Services;

namespace Sollador.DataSpider.WebStudio.Services
{
    public interface IGlobalSchemaService : IService
    {
        /// <summary>
        /// The schema text travels with project, script and component names; the input flag is
        /// passed through unchanged.
        /// </summary>
        void UpsertGlobalSchema(string name, string schema, string projectName, string projectOwner,
            bool projectShared, string scriptName, string componentName, bool input, Action callback);
        void GetGlobalSchema(string name, Action<GlobalSchema> callback);
        void GetGlobalSchemaList(Action<GlobalSchema[]> callback);
        void DeleteGlobalSchemas(List<GlobalSchema> schemas, Action callback);
        void UpdateGlobalSchema(UpdateContext context, Action callback);
        void CanWriteToTheGlobalSchema(string name, Action<bool> callback);
        void GetReferringProjectRepositoryPaths(string globalSchemaName, Action<string[]> callback);
        /// <summary>
        /// RecordGlobalSchemaUpdateLogs is the only member here without a callback.
        /// </summary>
        void RecordGlobalSchemaUpdateLogs(List<LogData> logData);
    }
}
