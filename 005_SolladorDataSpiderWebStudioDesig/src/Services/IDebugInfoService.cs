using System;

namespace Sollador.DataSpider.WebStudio.Designer.Services
{


    /// <summary>
    /// Reactor 에디터에서 변수값 정보 관리를 위한 Service 인터페이스.
    /// </summary>
    public interface IDebugInfoService : Framework.Services.IService
    {

        /// <summary>
        /// Debugger에서 변수 값 정보 변경시 사용되는 이벤트.
        /// </summary>
        event EventHandler<VariableSnapshotEventArgs> VariableSnapshotSet;

        /// <summary>
        /// Debugger에서 변경된 변수값을 설정.
        /// </summary>
        void SetVariableSnapshot(VariableSnapshot variableSnapshot);

    }
}
