/*
 * Asks ISystemService for the server's system properties when constructed. The callback adds each
 * one to an observable collection, exposed read-only, so a bound grid updates as entries arrive.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sollador.DataSpider.WebStudio.Models.Server;
using Sollador.DataSpider.WebStudio.Services;
using static Sollador.DataSpider.WebStudio.Views.Studio;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    /// <summary>
    /// 시스템 속성 모델
    /// </summary>
    public class SystemPropertyModel
    {
        private readonly ISystemService systemService;
        private readonly ObservableCollection<SystemProperty> propertyCollection = new ObservableCollection<SystemProperty>();

        public SystemPropertyModel()
        {
            systemService = StudioContext.GetService<ISystemService>();
            // The list stays empty until this callback runs, and entries are added in the order
            // the service returns them.
            systemService.GetSystemProperties(props =>
                                                  {
                                                      foreach (var prop in props)
                                                      {
                                                          propertyCollection.Add(prop);
                                                      }
                                                  });
        }

        /// <summary>
        /// Returned as IEnumerable so callers cannot change the list, while binding still sees the
        /// collection's change notifications.
        /// </summary>
        public IEnumerable<SystemProperty> Properties
        {
            get { return propertyCollection; }
        }
    }
}
