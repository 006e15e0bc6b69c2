/*
 * Backs the pool lifetime settings. The constructor loads the stored object lifetime and check
 * interval from IDatabaseService into a PoolLifetime, and Update sends the edited values back,
 * raising UpdateCompleted when the service calls back. Apply follows only the ValidationService's
 * error state, not whether the values differ from those stored. Editing is offered only to a root
 * login.
 */
using System;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
    public class PoolLifetimeViewModel : StudioBaseViewModel
    {
        public event EventHandler UpdateCompleted = delegate { };

        private readonly IDatabaseService databaseService;
        private readonly PoolLifetime lifetime;
        private readonly ValidationService validationService;
        /// <summary>
        /// False until the first ValidationExecuted, so Apply starts disabled after loading.
        /// </summary>
        private bool canApply;

        public PoolLifetimeViewModel(StudioContext context)
            : base(context)
        {
            lifetime = new PoolLifetime();
            validationService = new ValidationService();
            validationService.ValidationExecuted += OnValidationExecuted;

            databaseService = context.GetService<IDatabaseService>();
            // Both values go through the validating setters; with no cross check between them,
            // their assignment order here does not matter.
            databaseService.GetPoolLifetime((objectLifetime, gcInterval) =>
            {
                lifetime.ObjectLifetime = objectLifetime;
                lifetime.GcInterval = gcInterval;
            });
        }

        public PoolLifetime Lifetime
        {
            get
            {
                return lifetime;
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
            databaseService.UpdatePoolLifetime(
                lifetime.ObjectLifetime,
                lifetime.GcInterval,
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
