/*
 * Holds three independent clipboards, one each for the script editor, the mapping editor and the
 * mapping tree, created once per service instance and handed out by getters.
 */
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Designer.Services;
using Sollador.DataSpider.WebStudio.Designer.Views;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Services
{
    public class ClipboardService : DesignerBaseService, IClipboardService, IService
    {
        /// <summary>
        /// A separate instance from mappingEditorClipboard despite the identical type, so icons
        /// copied in the script editor stay out of the mapping editor's clipboard.
        /// </summary>
        private readonly IClipboard<ICopyableItemContainer<IconViewModel>, IconViewModel> scriptEditorClipboard
            = new Clipboard<ICopyableItemContainer<IconViewModel>, IconViewModel>();

        private readonly IClipboard<ICopyableItemContainer<IconViewModel>, IconViewModel> mappingEditorClipboard
            = new Clipboard<ICopyableItemContainer<IconViewModel>, IconViewModel>();

        /// <summary>
        /// Both type parameters are object, so this clipboard places no type constraint on what the
        /// mapping tree stores.
        /// </summary>
        private readonly IClipboard<object, object> mappingTreeClipboard
            = new Clipboard<object, object>();

        public ClipboardService(DesignerContext context) : base(context)
        {
        }

        /// <summary>
        /// Returns the same field on every call, so all callers share one clipboard for this
        /// service's lifetime.
        /// </summary>
        public IClipboard<ICopyableItemContainer<IconViewModel>, IconViewModel> GetScriptEditorClipboard()
        {
            return scriptEditorClipboard;
        }

        public IClipboard<ICopyableItemContainer<IconViewModel>, IconViewModel> GetMappingEditorClipboard()
        {
            return mappingEditorClipboard;
        }

        public IClipboard<object, object> GetMappingTreeClipboard()
        {
            return mappingTreeClipboard;
        }

        /// <summary>
        /// Clears all three clipboards together.
        /// </summary>
        public void Clear()
        {
            scriptEditorClipboard.Clear();
            mappingEditorClipboard.Clear();
            mappingTreeClipboard.Clear();
        }
    }
}
