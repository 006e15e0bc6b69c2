/*
 * Backs the pool capacity settings. The constructor loads the stored initial and maximum capacity
 * from IDatabaseService into a PoolCapacity, and Update sends the edited pair back. Apply follows
 * only the ValidationService: after each validation run, CanApply is set to whether there are no
 * errors, with no comparison against the stored values. Editing is offered only to a root login.
 */
using System;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.RepositoryDB
{
    public class PoolCapacityViewModel : StudioBaseViewModel
    {
        public event EventHandler UpdateCompleted = delegate { };

        private readonly IDatabaseService databaseService;
        private readonly PoolCapacity capacity;
        private readonly ValidationService validationService;
        /// <summary>
        /// False until the first ValidationExecuted, so Apply starts disabled after loading.
        /// </summary>
        private bool canApply;

        public PoolCapacityViewModel(StudioContext context)
            : base(context)
        {
            databaseService = context.GetService<IDatabaseService>();
            capacity = new PoolCapacity();

            validationService = new ValidationService();
            validationService.ValidationExecuted += OnValidationExecuted;
            
            databaseService.GetPoolCapacity((initial, max) =>
            {
                // Initial is set first while Max is still 0, so Initial's check against Max is
                // skipped; Max is then checked against the loaded Initial.
                capacity.Initial = initial;
                capacity.Max = max;
            });
        }

        public PoolCapacity Capacity
        {
            get
            {
                return capacity;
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
            // Cleared before the request is sent, so Apply stays off until the next validation run
            // reports no errors.
            CanApply = false;
            databaseService.UpdatePoolCapacity(
                capacity.Initial,
                capacity.Max,
                () => UpdateCompleted(this, EventArgs.Empty)
            );
        }

        private void OnValidationExecuted(object sender, EventArgs e)
        {
            // Enabled whenever validation reports no errors, even if the values equal those
            // already stored.
            CanApply = !validationService.HasErrors;
        }
    }
}
