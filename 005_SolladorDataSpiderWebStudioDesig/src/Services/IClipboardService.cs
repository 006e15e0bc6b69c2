using Sollador.DataSpider.WebStudio.Designer.Views;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;

namespace Sollador.DataSpider.WebStudio.Designer.Services
{


    /// <summary>
    /// Clipboard 서비스 정의하며 JOB Editor, Mapper 등에서 copy, cut, paste 기능을 위해 사용됩니다.
    /// </summary>
    public interface IClipboardService : Framework.Services.IService
    {

        /// <summary>
        /// JOB Editor에서 클립보드로 사용되는 개체 반환.
        /// </summary>
        /// <returns>IconViewModel 리스트 기반의 클립보드 개체</returns>
        IClipboard<ICopyableItemContainer<IconViewModel>, IconViewModel> GetScriptEditorClipboard();
        /// <summary>
        /// Mapper에서 클립보드로 사용되는 개체 반환.
        /// </summary>
        /// <returns>IconViewModel 리스트 기반의 클립보드 개체</returns>
        IClipboard<ICopyableItemContainer<IconViewModel>, IconViewModel> GetMappingEditorClipboard();
        /// <summary>
        /// Mapping Tree에서 클립보드로 사용되는 개체 반환.
        /// </summary>
        IClipboard<object, object> GetMappingTreeClipboard();
        /// <summary>
        /// 클립보드 초기화.
        /// </summary>
        void Clear();

    }
}
