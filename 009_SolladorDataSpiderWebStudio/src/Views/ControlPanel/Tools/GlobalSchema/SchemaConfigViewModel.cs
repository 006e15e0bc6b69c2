/*
 * Holds the wizard button state and the save call for the schema configuration page. Updates go
 * unchanged to the global schema service, which is resolved from the studio context at
 * construction.
 */
using System;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.WebStudio.Models.GlobalSchema;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalSchema
{
    public class SchemaConfigViewModel : StudioBaseViewModel
    {        
        private readonly IGlobalSchemaService globalSchemaService;
        private readonly ButtonModel buttons;

        public SchemaConfigViewModel(StudioContext context, ButtonModel buttons)
            : base(context) {
            
            this.globalSchemaService = context.GetService<IGlobalSchemaService>();
            this.buttons = buttons;
        }

        /// <summary>
        /// Turns Back and Next off and Finish and Cancel on, so the page can only be completed or
        /// abandoned.
        /// </summary>
        public void InitButtonsState() {
            this.buttons.IsBackEnabled = false;
            this.buttons.IsNextEnabled = false;
            this.buttons.IsFinishEnabled = true;
            this.buttons.IsCancelEnabled = true;
        }

        public void Save(UpdateContext context, Action callback)
        {
            this.globalSchemaService.UpdateGlobalSchema(context, callback);
        }
    }
}
