/*
 * Supplies the logger-specific parts of a PropertyConfigurator: the create and update commands,
 * and the "loggingManager" Uri they are sent under. Both commands carry the editable flag and the
 * name of the selected logger Type. Type is not set by either constructor, so it must be assigned
 * before the base class asks for a command.
 */
using System.Collections.Generic;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.Logging;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Logger
{
    public class LoggerPropertyConfigurator : PropertyConfigurator
    {
        private readonly bool isEditable;

        public LoggerPropertyConfigurator(StudioContext context, bool isEditable)
            : this(context, isEditable, new List<Property>().ToArray())
        {
        }

        public LoggerPropertyConfigurator(StudioContext context, bool isEditable, Property[] properties)
            : base(context, properties)
        {
            this.isEditable = isEditable;
        }

        /// <summary>
        /// If this is still null when a command is built, Type.Name throws NullReferenceException.
        /// </summary>
        public LoggerType Type
        {
            set; get;
        }
        
        protected override Command NewCreateCommand()
        {
            Command cmd = new Command("createLoggerConfigurator")
                .Param("isEditable", isEditable.ToString())
                .Param("type", this.Type.Name);
            return cmd;
        }

        protected override Command NewUpdateCommand()
        {
            Command cmd = new Command("updateLoggerConfigurator")
                .Param("isEditable", isEditable.ToString())
                .Param("type", this.Type.Name);
            return cmd;            
        }

        protected override string Uri
        {
            get { return "loggingManager"; }
        }

    }
}
