/*
 * Contract for editor items with a settable selection flag and a read-only related DataModel.
 */
using System.Windows;
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Editor
{
    public interface IEditorItem
    {
        bool IsSelected { get; set; }
        DataModel RelatedModel { get; }
    }
}
