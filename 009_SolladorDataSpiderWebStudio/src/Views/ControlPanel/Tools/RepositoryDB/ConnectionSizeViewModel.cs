/*
 * Shows the repository database's current connection count. The constructor fetches it once, Start
 * polls it every second on a DispatcherTimer, and Stop halts the polling. Each fetched count goes
 * through Size, which raises PropertyChanged. Release calls the service's Release with an empty
 * callback, so nothing follows its completion.
 */
using System;
using System.Windows.Threading;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
    public class ConnectionSizeViewModel : StudioBaseViewModel
    {
        private readonly IDatabaseService databaseService;
        private DispatcherTimer timer;
        private int size;

        public ConnectionSizeViewModel(StudioContext context)
            : base(context)
        {
            databaseService = context.GetService<IDatabaseService>();
            UpdateCurrentSize();
        }

        public void Start()
        {
            timer = new DispatcherTimer();
            // Each one-second tick sends another request, and the shown count changes whenever a
            // reply sets Size.
            timer.Interval = new TimeSpan(0, 0, 1);
            timer.Tick += OnTimerTick;
            timer.Start();
        }

        public void Stop()
        {
            timer.Stop();
        }

        public void Release()
        {
            databaseService.Release(() => { });
        }

        public int Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
                NotifyPropertyChanged("Size");
            }
        }

        public bool CanExecute
        {
            get
            {
                // Needs both a root login and an available repository; both are read fresh on each
                // access.
                return Studio.StudioContext.LoginUser.IsRoot && Studio.StudioContext.IsRepositoryAvailable;
            }
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            UpdateCurrentSize();
        }

        private void UpdateCurrentSize()
        {
            databaseService.GetCurrentConnectionSize(currentSize => Size = currentSize);
        }
    }
}
