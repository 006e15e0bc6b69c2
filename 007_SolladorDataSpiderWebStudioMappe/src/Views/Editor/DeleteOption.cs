/*
 * Names what a delete removes: nothing, the logic, the link, or both. The values are implicit, so
 * None is 0, Logic 1, Link 2 and LogicAndLink 3. The enum carries no Flags attribute.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Mapper.Services;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;
using Sollador.DataSpider.WebStudio.Resources;
using Sollador.DataSpider.WebStudio.Resources.Mapper;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Editor {
    public enum DeleteOption {
        None,
        Logic,
        Link,
        LogicAndLink
    }
}
