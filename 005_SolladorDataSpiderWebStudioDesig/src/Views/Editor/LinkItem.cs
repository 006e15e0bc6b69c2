/*
 * Contract for a link whose two endpoints, From and To, are untyped objects.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Editor
{
    public interface LinkItem
    {
        object From { get; }
        object To { get; }
    }
}
