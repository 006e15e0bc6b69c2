using System;

namespace Sollador.DataSpider.WebStudio.Designer.Services
{
    /// <summary>
    /// Each check is keyed by module and operation name, in an async form that reports through the
    /// callback and a sync form that returns the result.
    /// </summary>
    public interface IDataProcessingCallComponentService : Framework.Services.IService
    {
        /// <summary>
        /// 입력 PSP가 지원되는지 검사. (비 동기)
        /// </summary>
        void IsInputPspSupportedAsync(string moduleName, string operationName, Action<bool> callback);
        /// <summary>
        /// 출력 PSP가 지원되는지 검사. (비 동기)
        /// </summary>
        void IsOutputPspSupportedAsync(string moduleName, string operationName, Action<bool> callback);

        /// <summary>
        /// 입력 PSP가 지원되는지 검사. (동기)
        /// </summary>
        bool IsInputPspSupportedSync(string moduleName, string operationName);
        /// <summary>
        /// 출력 PSP가 지원되는지 검사. (동기)
        /// </summary>
        bool IsOutputPspSupportedSync(string moduleName, string operationName);
    }
}
