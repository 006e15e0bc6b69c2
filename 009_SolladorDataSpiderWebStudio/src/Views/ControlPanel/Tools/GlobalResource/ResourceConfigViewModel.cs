/*
 * Drives the configuration step of the resource wizard: it holds the config being created or
 * edited, decides whether name and execution type may change, and enables the Finish button from
 * validation state. Init fetches the existing resources asynchronously. DoInit then prepares the
 * config, builds a GlobalResourceConfigurator and asks it for constraints. Each constraint reset
 * or update adds missing field groups and rechecks Finish. PrepareToSave gathers the chosen type
 * and the edited properties and validates them, and Save sends the result to the service.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.GlobalResource;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.GlobalResource;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;
using Sollador.DataSpider.WebStudio.Views.Util;
using System.Collections.Generic;
using System.Linq;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.GlobalResource
{
    public class ResourceConfigViewModel : StudioBaseViewModel
    {
        /// <summary>
        /// Raised after each constraint reset or update, once missing groups have been added; the
        /// empty default delegate lets it be invoked without a null check.
        /// </summary>
        public event EventHandler GroupUpdated = delegate { };

        private readonly IGlobalResourceService globalResourceService;
        private readonly ObservableCollection<ConfigElementGroup> groups = new ObservableCollection<ConfigElementGroup>();
        private readonly ConfigMode mode;
        private readonly GlobalResourceInfo info;
        private readonly ButtonModel buttonModel;
        private readonly ExecutionType executionType;
        private readonly ValidationService validationService;
        /// <summary>
        /// Name the config had when editing began, passed in ResourceUpdateArgs alongside the
        /// edited config; null unless mode is Edit and the name is editable.
        /// </summary>
        private readonly string originalName;

        /// <summary>
        /// Created in DoInit, so it is null until Init's callback has run; PrepareToSave depends on
        /// it.
        /// </summary>
        private GlobalResourceConfigurator configurator;
        /// <summary>
        /// Existing resources fetched in Init and used for name generation and duplicate checks;
        /// null until the fetch callback runs.
        /// </summary>
        private List<GlobalResourceModel> globalResourceList;
        /// <summary>
        /// False until the configurator raises its first constraint event; until then Finish
        /// ignores component pool errors.
        /// </summary>
        private bool constraintInitialized;

        public ResourceConfigViewModel(StudioContext context, ConfigMode mode, GlobalResourceInfo info, ButtonModel buttonModel) : base(context)
        {
            globalResourceService = context.GetService<IGlobalResourceService>();
            this.mode = mode;
            this.info = info;
            this.buttonModel = buttonModel;
            executionType = new ExecutionType(this);
            // IsNameEditable reads info.Config.Type in Edit mode, so info.Config must already be
            // set when editing.
            originalName = mode == ConfigMode.Edit && IsNameEditable ? info.Config.Name : null;

            validationService = new ValidationService();
            // Every validation run re-evaluates whether Finish is enabled.
            validationService.ValidationExecuted += OnValidationExecuted;
        }

        /// <summary>
        /// The two modes differ only in Back, which is enabled for Create. Finish always starts
        /// disabled and is turned on later by ToggleFinishEnabled.
        /// </summary>
        public void InitButtonsState()
        {
            if(mode == ConfigMode.Create)
            {
                buttonModel.IsBackEnabled = true;
                buttonModel.IsNextEnabled = false;
                buttonModel.IsFinishEnabled = false;
                buttonModel.IsCancelEnabled = true;
            }
            else
            {
                buttonModel.IsBackEnabled = false;
                buttonModel.IsNextEnabled = false;
                buttonModel.IsFinishEnabled = false;
                buttonModel.IsCancelEnabled = true;
            }
        }

        public void Init()
        {
            // The list arrives through a callback, and DoInit runs only after it is stored, since
            // naming and duplicate checks read it.
            globalResourceService.GetGlobalResourceList((resources) =>
            {
                globalResourceList = new List<GlobalResourceModel>(resources.Select((res) => new GlobalResourceModel(res)));
                DoInit();
            });
        }

        public ResourceUpdateArgs PrepareToSave()
        {
            // Type is copied before properties and validation so the returned config carries the
            // selected execution type. Call this only after Init has finished, because
            // configurator is created there.
            info.Config.Type = ExecutionType.SelectedValue;
            Config.SetProperties(configurator.GetProperties());
            ValidationService.Validate();
            return new ResourceUpdateArgs()
            {
                Config = Config,
                OriginalName = OriginalName
            };
        }

        /// <summary>
        /// callback may be null; when given, it runs after the service reports the save.
        /// </summary>
        public void Save(ResourceUpdateArgs args, Action callback)
        {
            globalResourceService.SaveResourceConfig(args, () =>
            {
                if (callback != null) callback();
            });
        }

        public ExecutionType ExecutionType
        {
            get { return executionType; }
        }

        public ValidationService ValidationService
        {
            get { return validationService; }
        }

        public ObservableCollection<ConfigElementGroup> Groups
        {
            get { return groups; }
        }

        public string OriginalName
        {
            get { return originalName; }
        }

        public bool IsConfigEditable
        {
            get { return info.IsEditable; }
        }
        
        public bool IsNameEditable
        {
            get
            {
                // Read-only resources never allow a name change. In Edit mode only the "default"
                // type entry is renamable, AddType keeps the name fixed, and any other mode value
                // throws ArgumentException.
                if(!info.IsEditable) return false;

                switch (mode)
                {
                    case ConfigMode.Create:
                        return true;
                    case ConfigMode.Edit:
                        return info.Config.Type == "default";
                    case ConfigMode.AddType:
                        return false;
                    default:
                        throw new ArgumentException(string.Format("unknown ConfigType: {0}", mode));
                }
            }
        }

        /// <summary>
        /// The execution type can be chosen only when adding a type to an editable resource.
        /// </summary>
        public bool IsExecutionTypeEditable
        {
            get { return info.IsEditable && mode == ConfigMode.AddType; }
        }

        public GlobalResourceConfig Config
        {
            get { return info.Config; }
            // Replacing the config raises change notices for Name and ConnectionTypeLabel, both of
            // which read from it.
            set
            {
                info.Config = value;
                NotifyPropertyChanged("Name");
                NotifyPropertyChanged("ConnectionTypeLabel");
            }
        }

        [CustomValidation(typeof(FileNameValidator), "ValidateFileName")]
        [Required(ErrorMessageResourceType = typeof(GlobalResourceStrings), ErrorMessageResourceName = "NameRequiredErrorMessage")]
        public string Name
        {
            get { return info.Config == null ? string.Empty : info.Config.Name; }
            // When the name is editable, a failed duplicate check throws ValidationException
            // before the assignment, leaving the old name in place. Otherwise the value is stored
            // without checks.
            set
            {
                if(IsNameEditable)
                {
                    ValidationUtil.ValidateProperty(this, value, "Name");
                    CheckDuplication(value, info.Config.Type);
                }
                info.Config.Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        public string ConnectionTypeLabel
        {
            // Joins the module label and the resource label, the latter wrapped in the localized
            // bracket strings; empty while no config is set.
            get { return Config == null ? string.Empty : Config.ModuleLabel + GlobalResourceStrings.SpaceAndBracketOpen + Config.ResourceLabel + GlobalResourceStrings.BracketClose; }
        }

        /// <summary>
        /// A name counts as a duplicate only if an existing entry has both the same name and the
        /// same type, so one name may appear once per execution type.
        /// </summary>
        public void CheckDuplication(string name, string type)
        {
            if(FindGlobalResource(name, type) != null)
            {
                throw new ValidationException(GlobalResourceStrings.DuplicateResourceErrorMessage);
            }
        }

        private void OnValidationExecuted(object sender, EventArgs e)
        {
            ToggleFinishEnabled();
        }

        private void DoInit()
        {
            // Reset on each run so Finish ignores pool errors until fresh constraints arrive.
            constraintInitialized = false;
            
            if(mode == ConfigMode.Create)
            {
                // New configs start with type "default" and a name generated by NamingManager from
                // the resource label and the existing list.
                Config = new GlobalResourceConfig
                         {
                             Name = new NamingManager(globalResourceList.ToArray()).NewName(info.MetaData.ResourceLabel),
                             ResourceName = info.MetaData.ResourceName,
                             ResourceLabel = info.MetaData.ResourceLabel,
                             ModuleName = info.MetaData.ModuleName,
                             ModuleLabel = info.MetaData.ModuleLabel,
                             Type = "default"
                         };
            }
            
            // Removes the edited entry itself from the list so that keeping or re-entering its
            // current name is not flagged as a duplicate. If no match exists, Remove receives null
            // and the list is left unchanged.
            if(mode == ConfigMode.Edit && IsNameEditable)
            {
                globalResourceList.Remove(FindGlobalResource(Name, info.Config.Type));
            }
            
            ExecutionType.Init(Config.Type);

            groups.Clear();
            
            // Create mode starts the configurator with no properties; Edit and AddType seed it
            // with the config's current properties.
            Property[] properties = new Property[0];
            if(mode == ConfigMode.Edit || mode == ConfigMode.AddType) properties = Config.GetProperties();
            configurator = new GlobalResourceConfigurator(StudioContext, Config.ModuleName, Config.ResourceName, Config.Name, Config.Type, info.MetaData.IsPoolSupported, properties);
            // Both events are handled identically. Constraints are then requested asynchronously,
            // so groups appear only once an event fires.
            configurator.ConstraintsReset += (o, e) => OnConstraintEvent();
            configurator.ConstraintsUpdated += (o, e) => OnConstraintEvent();
            configurator.CreateConstraintsAsync(null);
        }

        private void OnConstraintEvent()
        {
            // Only groups whose key is missing are added, so repeated events never duplicate a
            // group. Existing groups stay until the next DoInit clears the collection.
            foreach (var key in configurator.GetGroupKeys())
            {
                var group = GetGroup(key);
                if (group == null)
                {
                    groups.Add(new ConfiguratorConfigElementGroup(key, configurator.GetLabel(key), configurator));
                }             
            }

            // The security group is appended after the configurator's groups, unless one of them
            // already uses its key.
            ConfigElementGroup security = GetGroup("__KEY_SECURITY__");
            if(security == null)
            {
                groups.Add(new ConfiguratorConfigElementGroup("__KEY_SECURITY__", GlobalResourceStrings.Security, configurator));
            }

            GroupUpdated(this, EventArgs.Empty);

            // From here on, ToggleFinishEnabled also weighs component pool errors.
            if (!constraintInitialized)
            {
                constraintInitialized = true;
            }
            ToggleFinishEnabled();
        }

        /// <summary>
        /// Finish requires an editable config and no validation errors; once constraints exist,
        /// pool field errors also block it.
        /// </summary>
        private void ToggleFinishEnabled()
        {
            if (!IsConfigEditable)
            {
                buttonModel.IsFinishEnabled = false;
            }
            else
            {
                if(constraintInitialized)
                {
                    buttonModel.IsFinishEnabled = !validationService.HasErrors && !HasComponentPoolErrors();
                }
                else
                {
                    buttonModel.IsFinishEnabled = !validationService.HasErrors;
                }
            }
        }

        /// <summary>
        /// Pool errors count only when the resource supports pooling and the pool is switched on;
        /// any pool field with a constraint error then disables Finish.
        /// </summary>
        private bool HasComponentPoolErrors()
        {
            if(info.MetaData.IsPoolSupported && IsPoolEnabled())
            {
                ConfigElementField[] poolFields = configurator.GetConfigElementFields("__KEY_COMPONENT_POOL__");
                foreach (ConfigElementField poolField in poolFields)
                {
                    if(poolField.FieldConstraint.HasError) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the pool-enabled field's value with Boolean.Parse, so it expects "true" or "false"
        /// in any letter case. Throws InvalidOperationException when the component pool group has
        /// no such field.
        /// </summary>
        private bool IsPoolEnabled()
        {
            ConfigElementField[] poolFields = configurator.GetConfigElementFields("__KEY_COMPONENT_POOL__");
            foreach (ConfigElementField poolField in poolFields)
            {
                if (poolField.Key == "__pool_enabled__")
                {
                    SimpleProperty poolEnabled = poolField.Property as SimpleProperty;
                    return Boolean.Parse(poolEnabled.Value);
                }
            }
            throw new InvalidOperationException("poolEnabled not found.");
        }

        private ConfigElementGroup GetGroup(string key)
        {
            foreach (var group in groups)
            {
                if (group.Key == key)
                {
                    return group;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first entry matching both name and type exactly, or null.
        /// </summary>
        private GlobalResourceModel FindGlobalResource(string name, string type)
        {
            foreach (var gr in globalResourceList)
            {
                if(gr.Name == name && gr.Type == type)
                {
                    return gr;
                }
            }
            return null;
        }
    }
}
