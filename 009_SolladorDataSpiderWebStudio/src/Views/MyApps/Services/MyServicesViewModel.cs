/*
 * Keeps the list of services shown by MyServices in step with IServiceService. Each server call
 * takes a callback, and the list changes only inside those callbacks: loading adds sorted items,
 * clone appends, undeploy removes by name and rename replaces in place. Each item comes from
 * CreateServiceItem so that its Renamed event reaches the server.
 */
using System;
using System.Collections.Generic;

using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Services {
  public class MyServicesViewModel : StudioBaseViewModel {
    private readonly ServiceItemList serviceList;

    public MyServicesViewModel(StudioContext context)
      : base(context) {
      this.serviceList = new ServiceItemList();
      InitServiceList();
    }

    public ServiceItemList ServiceList {
      get { return this.serviceList; }
    }

    public void Delete(ServiceItem[] services) {
      foreach (ServiceItem service in services) {
        Delete(service);
      }
    }

    /// <summary>
    /// The clone is appended at the end, so it stays outside the sorted order until Refresh.
    /// </summary>
    public void Clone(string baseName, string newName) {
      StudioContext.GetService<IServiceService>().Clone(baseName, newName,
        delegate(Service service) {
          serviceList.Services.Add(CreateServiceItem(service));
        });
    }

    /// <summary>
    /// Clears first so reloading does not duplicate items.
    /// </summary>
    public void Refresh() {
      serviceList.Services.Clear();
      InitServiceList();
    }

    /// <summary>
    /// The callback looks the item up by the returned name; if it is no longer in the list, nothing
    /// is removed.
    /// </summary>
    private void Delete(ServiceItem service) {
      StudioContext.GetService<IServiceService>().Undeploy(service.Name, delegate(string removed) {
        ServiceItem item = serviceList.Search(removed);
        if (item != null) {
          serviceList.Services.Remove(item);
        }
      });
    }

    private void InitServiceList() {
      StudioContext.GetService<IServiceService>().GetServices(delegate(Service[] services) {
        // Sorts the received array in place with the default comparer of Service, which fixes the
        // initial row order.
        Array.Sort(services);
        foreach (Service service in services) {
          serviceList.Services.Add(CreateServiceItem(service));
        }
      });
    }

    private ServiceItem CreateServiceItem(Service service) {
      ServiceItem item = new ServiceItem(serviceList, service);
      item.Renamed += OnServiceItemRenamed;
      return item;
    }

    /// <summary>
    /// Runs after an item's name changed locally; the callback finds it by the new name and swaps
    /// in a fresh item built from the returned Service at the same index, keeping its row position.
    /// </summary>
    private void OnServiceItemRenamed(object sender, ValueChangedEventArgs<string> e) {
      string oldName = e.OldValue;
      StudioContext.GetService<IServiceService>().Rename(oldName, e.NewValue, delegate(Service service) {
          ServiceItem item = serviceList.Search(e.NewValue);
          if (item != null) {
            int index = serviceList.Services.IndexOf(item);
            serviceList.Services.RemoveAt(index);
            serviceList.Services.Insert(index, CreateServiceItem(service));
          }
      });
    }
  }

}
