/*
 * Backs the reconnect settings, meaning a count and an interval. The constructor loads the stored
 * values from IDatabaseService into a ReconnectConfig, and Update sends the edited pair back,
 * raising UpdateCompleted on the service's callback. Apply follows only the ValidationService's
 * error state, with no comparison against the stored values. Editing is offered only to a root
 * login.
 */
using System;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
    public class ReconnectConfigViewModel : StudioBaseViewModel
    {
        public event EventHandler UpdateCompleted = delegate { };

        private readonly IDatabaseService databaseService;
        /// <summary>
        /// Created here and filled when the stored count and interval arrive; the same instance is
        /// exposed through Config for binding.
        /// </summary>
        private readonly ReconnectConfig config;
        private readonly ValidationService validationService;
        /// <summary>
        /// False until the first ValidationExecuted, so Apply starts disabled after loading.
        /// </summary>
        private bool canApply;

        public ReconnectConfigViewModel(StudioContext context)
            : base(context)
        {
            databaseService = context.GetService<IDatabaseService>();
            config = new ReconnectConfig();

            validationService = new ValidationService();
            validationService.ValidationExecuted += OnValidationExecuted;

            databaseService.GetReconnectConfig((count, interval) =>
            {
                config.Count = count;
                config.Interval = interval;
            });
        }

        public ReconnectConfig Config
        {
            get
            {
                return config;
            }
        }

        public ValidationService ValidationService
        {
            get
            {
                return validationService;
            }
        }

        public bool CanEdit
        {
            get
            {
                return Studio.StudioContext.LoginUser.IsRoot;
            }
        }

        public bool CanApply
        {
            get
            {
                return canApply;
            }
            set
            {
                canApply = value;
                NotifyPropertyChanged("CanApply");
            }
        }

        public void Update()
        {
            // Cleared before the request, so Apply stays off until validation runs again without
            // errors.
            CanApply = false;
            databaseService.UpdateReconnectConfig(
                config.Count,
                config.Interval,
                () => UpdateCompleted(this, EventArgs.Empty)
            );
        }

        private void OnValidationExecuted(object sender, EventArgs e)
        {
            // Enabled whenever validation reports no errors, even if the values match those
            // stored.
            CanApply = !validationService.HasErrors;
        }
    }
}
