/*
 * Presents one script component as an icon on the designer canvas and keeps the icon in step with
 * the component model. The constructor subscribes to the model's field and state events and turns
 * each into a property-change notification on the main thread. It also builds the icon's context
 * menu from the component's runtime type: branch, try-catch, numbered control logic, script call,
 * breakpoint and data-processing groups, each followed by a separator. Most properties read
 * straight through to the model on every get. AddGlobalSchemaMenuItems adds the schema menu using
 * the register commands that the constructor created.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Models.Script.Event;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
using Sollador.DataSpider.WebStudio.Designer.Views.Script.ScriptCall;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;
using Sollador.DataSpider.WebStudio.Views.Controls.Menu;
using Sollador.DataSpider.Framework.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Script
{
	public class ComponentIconViewModel : IconViewModel
	{
		/// <summary>
		/// Most of these keys are passed to NotifyPropertyChanged, and each key raised in the
		/// constructor equals the name of the property it announces, so a binding to that property
		/// reads it again.
		/// </summary>
		public static readonly string KeyName = "Name";

		public static readonly string KeyPosition = "Position";

		public static readonly string KeyBreakpoint = "Breakpoint";

		public static readonly string KeyIsExpanded = "IsExpanded";

		public static readonly string KeyIsVisible = "IsVisible";

		public static readonly string KeyIsModified = "IsModified";

		public static readonly string KeyHasError = "HasError";

		public static readonly string KeyErrorMessages = "ErrorMessages";

		public static readonly string KeyControlLogicIndex = "ControlLogicIndex";

		public static readonly string KeyExecuting = "Executing";

		public static readonly string KeyIsInPspBlock = "IsInPspBlock";

		/// <summary>
		/// Set only in the constructor; ControlLogicIndex relies on it before casting the model.
		/// </summary>
		private readonly bool isNumberedControlLogic;

		/// <summary>
		/// Stays null for ControlLogicModel components, which get no breakpoint menu item, so
		/// RefreshBreakpointMenu has to check it.
		/// </summary>
		private readonly SimpleCommand toggleBreakpointCommand;

		/// <summary>
		/// The register commands exist only for DataProcessingCallComponentModel components and are
		/// null otherwise.
		/// </summary>
		private readonly SimpleCommand registerInputSchemaCommand;

		private readonly SimpleCommand registerOutputSchemaCommand;

		/// <summary>
		/// Has no backing in the model; only the IsExecuting setter changes it.
		/// </summary>
		private bool executing;

		private bool pspDataFlowVisible;

		public ComponentIconViewModel(DesignerContext designerContext, ComponentModel component, EditorCanvasViewModel editorCanvas)
			: base(designerContext, component, editorCanvas)
		{
			// Model events may be raised off the UI thread, so every handler marshals to the main
			// thread. Each coordinate handler rebuilds the full point from both X and Y and goes
			// through the ImagePosition setter, which raises "ImagePosition".
			component.Fields[ComponentModel.KeyLocationX].FieldValueChanged += delegate
			{
				ThreadUtil.InvokeInMainThread(delegate
				{
					ImagePosition = new Point(component.X, component.Y);
				});
			};
			component.Fields[ComponentModel.KeyLocationY].FieldValueChanged += delegate
			{
				ThreadUtil.InvokeInMainThread(delegate
				{
					ImagePosition = new Point(component.X, component.Y);
				});
			};
			component.Fields[ComponentModel.KeyName].FieldValueChanged += delegate
			{
				ThreadUtil.InvokeInMainThread(delegate
				{
					NotifyPropertyChanged(KeyName);
				});
			};
			component.Fields[ComponentModel.KeyExpanded].FieldValueChanged += delegate
			{
				ThreadUtil.InvokeInMainThread(delegate
				{
					NotifyPropertyChanged(KeyIsExpanded);
				});
			};
			component.Fields[ComponentModel.KeyVisible].FieldValueChanged += delegate
			{
				ThreadUtil.InvokeInMainThread(delegate
				{
					NotifyPropertyChanged(KeyIsVisible);
				});
			};
			component.Fields[ComponentModel.KeyBreakpoint].FieldValueChanged += delegate
			{
				ThreadUtil.InvokeInMainThread(delegate
				{
					NotifyPropertyChanged(KeyBreakpoint);
				});
			};
			component.Fields[ComponentModel.KeyInPspBlock].FieldValueChanged += delegate
			{
				ThreadUtil.InvokeInMainThread(delegate
				{
					NotifyPropertyChanged(KeyIsInPspBlock);
				});
			};
			component.ModifiedChanged += delegate
			{
				ThreadUtil.InvokeInMainThread(delegate
				{
					NotifyPropertyChanged(KeyIsModified);
				});
			};
			component.HasErrorChanged += delegate
			{
				ThreadUtil.InvokeInMainThread(delegate
				{
					NotifyPropertyChanged(KeyHasError);
				});
			};
			component.ErrorMessagesChanged += delegate
			{
				ThreadUtil.InvokeInMainThread(delegate
				{
					NotifyPropertyChanged(KeyErrorMessages);
				});
			};
			// Breakpoint command enablement is recomputed only when selection changes.
			this.PropertyChanged += delegate(object s, PropertyChangedEventArgs a)
			{
				if (a.PropertyName == PropertyIsSelected)
				{
					RefreshBreakpointMenu();
				}
			};
			if (component is BranchComponentModel)
			{
				CommandItems.Add(new CommandMenuItemViewModel(ScriptStrings.IconMenuAddCondition, (param) =>
				{
					AddCondition();
				}, null));
				CommandItems.Add(new MenuSeparatorViewModel());
			}
			if (component is TryCatchComponentModel)
			{
				CommandItems.Add(new CommandMenuItemViewModel(ScriptStrings.IconMenuAddCatch, (param) =>
				{
					AddCatch();
				}, null));
				CommandItems.Add(new MenuSeparatorViewModel());
			}
			if (ComponentModel is NumberedControlLogicModel)
			{
				CommandItems.Add(new CommandMenuItemViewModel(ScriptStrings.IconMenuMoveUpCondition, (param) =>
				{
					MoveUpCondition();
				}, null));
				CommandItems.Add(new CommandMenuItemViewModel(ScriptStrings.IconMenuMoveDownCondition, (param) =>
				{
					MoveDownCondition();
				}, null));
				CommandItems.Add(new MenuSeparatorViewModel());
				this.isNumberedControlLogic = true;
				((NumberedControlLogicModel)ComponentModel).ControlLogicIndexChanged += delegate
				{
					ThreadUtil.InvokeInMainThread(delegate
					{
						NotifyPropertyChanged(KeyControlLogicIndex);
					});
				};
			}
			if (ComponentModel is ScriptCallComponentModel)
			{
				ScriptCallComponentModel scriptCallModel = (ScriptCallComponentModel)ComponentModel;
				// Copies the model's call settings into its ScriptCallConfig before
				// OpenScriptCommand is built from that config.
				scriptCallModel.ScriptCallConfig.SameProject = scriptCallModel.SameProject;
				scriptCallModel.ScriptCallConfig.ScriptNameInProject = scriptCallModel.ScriptNameInProject;
				scriptCallModel.ScriptCallConfig.ServiceName = scriptCallModel.ServiceName;
				scriptCallModel.ScriptCallConfig.ScriptNameInService = scriptCallModel.ScriptNameInService;
				scriptCallModel.ScriptCallConfig.IoManualSetting = scriptCallModel.IoManualSetting;
				OpenScriptCommand openScriptCommand = new OpenScriptCommand(designerContext, scriptCallModel, scriptCallModel.ScriptCallConfig);
				CommandItems.Add(new CommandMenuItemViewModel(ScriptStrings.IconMenuOpenScript, openScriptCommand, null));
				CommandItems.Add(new MenuSeparatorViewModel());

				// Any field change on the script call makes the open-script command query
				// CanExecute again.
				scriptCallModel.FieldValueChanged += delegate(IField s, FieldValueChangedEventArgs e)
				{
					ThreadUtil.InvokeInMainThread(delegate
					{
						openScriptCommand.NotifyCanExecuteChanged();
					});
				};
			}
			// Control-logic components get no toggle item. The command toggles through the canvas
			// view model, not through this icon's ToggleBreakpoint.
			if (!(ComponentModel is ControlLogicModel))
			{
				toggleBreakpointCommand = new SimpleCommand();
				toggleBreakpointCommand.ExecuteAction = (param) =>
				{
					ScriptCanvasViewModel.ToggleBreakpoint();
				};
				CommandItems.Add(new CommandMenuItemViewModel(ScriptStrings.IconMenuToggleBreakpoint, toggleBreakpointCommand, null));
				CommandItems.Add(new MenuSeparatorViewModel());
			}
			if (ComponentModel is DataProcessingCallComponentModel)
			{
				registerInputSchemaCommand = new SimpleCommand();
				// Enablement is set once here and then recomputed whenever the matching value
				// constraints are updated.
				registerInputSchemaCommand.IsEnabled = IsRegisterSchemaCommandEnabled(ComponentModel.DefaultXmlInput);
				registerInputSchemaCommand.ExecuteAction = (param) =>
				{
					DesignerUiService.ShowGlobalSchemaRegisterDialog(ComponentModel, true);
				};
				registerOutputSchemaCommand = new SimpleCommand();
				registerOutputSchemaCommand.IsEnabled = IsRegisterSchemaCommandEnabled(ComponentModel.DefaultXmlOutput);
				registerOutputSchemaCommand.ExecuteAction = (param) =>
				{
					DesignerUiService.ShowGlobalSchemaRegisterDialog(ComponentModel, false);
				};
				component.InputValueConstraintsUpdated += (s, e) =>
				{
					ThreadUtil.InvokeInMainThread(delegate
					{
						registerInputSchemaCommand.IsEnabled = IsRegisterSchemaCommandEnabled(ComponentModel.DefaultXmlInput);
					});
				};
				component.OutputValueConstraintsUpdated += (s, e) =>
				{
					ThreadUtil.InvokeInMainThread(delegate
					{
						registerOutputSchemaCommand.IsEnabled = IsRegisterSchemaCommandEnabled(ComponentModel.DefaultXmlOutput);
					});
				};
			}
			// Takes the canvas's current PSP data-flow visibility once; later changes must come
			// through the setter.
			this.IsPspDataFlowVisible = editorCanvas.IsPspDataFlowVisible;
		}

		private bool IsRegisterSchemaCommandEnabled(IOValueConstraint io)
		{
			// True only when the component cannot edit its schema itself, the constraint exists
			// and its schema is non-empty. For example, CanEditSchema true disables both register
			// commands whatever the schemas hold.
			return !ComponentModel.CanEditSchema && io != null && !string.IsNullOrEmpty(io.Schema);
		}

		public ComponentModel ComponentModel
		{
			get
			{
				// RelatedModel is the component that was passed to the base constructor.
				return (ComponentModel)RelatedModel;
			}
		}

		public string IconUri
		{
			get
			{
				// Returns the URI text as it was given, not a normalized form.
				return ComponentModel.IconUri.OriginalString;
			}
		}

		public ScriptCanvasViewModel ScriptCanvasViewModel
		{
			get
			{
				return (ScriptCanvasViewModel)EditorCanvas;
			}
		}

		public override Point ImagePosition
		{
			get
			{
				// No position is cached here; each get builds a new Point from the model.
				return new Point(ComponentModel.X, ComponentModel.Y);
			}

			set
			{
				ComponentModel.X = value.X;
				ComponentModel.Y = value.Y;
				NotifyPropertyChanged("ImagePosition");
			}
		}

		public string Name
		{
			get
			{
				return ComponentModel.Name;
			}
		}

		public bool Breakpoint
		{
			get
			{
				return ComponentModel.Breakpoint;
			}
		}

		public bool SupportsBreakpoint
		{
			get
			{
				return ComponentModel.SupportsBreakpoint;
			}
		}

		public bool SupportsExpansion
		{
			get
			{
				return ComponentModel.SupportsExpansion;
			}
		}

		public bool IsExpanded
		{
			get
			{
				return ComponentModel.IsExpanded;
			}
		}

		public bool IsVisible
		{
			get
			{
				// A comment component is shown as an icon only while minimized: when it is not
				// minimized this returns false whatever the model's visibility. The cast relies on
				// a component with this name being a MemoModel.
				if (ComponentModel.ComponentName == "CommentComponent"){
					MemoModel model = (MemoModel)ComponentModel;
					if (!model.IsMinimized) return false;
				}
				return ComponentModel.IsVisible;
			}
		}

		public override bool IsCopyale
		{
			get
			{
				return ComponentModel.IsCopyable;
			}
		}

		public override bool IsRemovable
		{
			get
			{
				return ComponentModel.IsRemovable;
			}
		}

		public override bool IsModified
		{
			get
			{
				return ComponentModel.IsModified;
			}
		}

		public bool HasError
		{
			get
			{
				return ComponentModel.HasError;
			}
		}

		public string[] ErrorMessages
		{
			get
			{
				return ComponentModel.ErrorMessages;
			}
		}

		public override bool IsTooltipVisible
		{
			get
			{
				// False for a null, empty or whitespace-only tooltip.
				return !string.IsNullOrWhiteSpace(TooltipText);
			}
		}

		public override string TooltipText
		{
			get
			{
				return ComponentModel.Tooltip;
			}
		}

		public bool IsExecuting
		{
			get
			{
				return executing;
			}

			set
			{
				executing = value;
				NotifyPropertyChanged("IsExecuting");
			}
		}

		public bool IsNumberedControlLogic
		{
			get
			{
				return isNumberedControlLogic;
			}
		}

		public int ControlLogicIndex
		{
			get
			{
				// Non-numbered components report 0.
				if (!isNumberedControlLogic) return 0;
				return ((NumberedControlLogicModel)ComponentModel).ControlLogicIndex;
			}
		}

		public bool IsInPspBlock
		{
			get
			{
				return ComponentModel.IsInPspBlock;
			}
		}

		public bool IsPspDataFlowVisible
		{
			get
			{
				return pspDataFlowVisible;
			}

			set
			{
				pspDataFlowVisible = value;
				NotifyPropertyChanged("IsPspDataFlowVisible");
			}
		}

		public override void AddGlobalSchemaMenuItems()
		{
			// Other component types get no schema menu, which is also the case in which the
			// register commands are null.
			if (!(ComponentModel is DataProcessingCallComponentModel))
			{
				return;
			}

			// The two register commands become one submenu, followed by a separator.
			MenuItemContainerViewModel item = new MenuItemContainerViewModel(ScriptStrings.IconMenuGlobalSchema);
			item.AddSubMenuItem(new CommandMenuItemViewModel(ScriptStrings.IconMenuRegisterInputSchema, registerInputSchemaCommand, null));
			item.AddSubMenuItem(new CommandMenuItemViewModel(ScriptStrings.IconMenuRegisterOutputSchema, registerOutputSchemaCommand, null));
			CommandItems.Add(item);
			CommandItems.Add(new MenuSeparatorViewModel());
		}
		
		private void AddCondition()
		{
			BranchComponentModel branchModel = (BranchComponentModel)ComponentModel;
			ScriptContent script = branchModel.Script;
			ConditionModel condition = branchModel.CreateCondition(script, null);
			// The condition is already in the script when the dialog opens. The first callback
			// does nothing, and the second removes the condition from script.Components again.
			DesignerUiService.ShowComponentConfigDialog(script, condition, true, delegate
			{
			}, delegate
			{
				script.Components.Remove(condition);	
			});
		}

		private void AddCatch()
		{
			TryCatchComponentModel tryCatchModel = (TryCatchComponentModel)ComponentModel;
			// Unlike AddCondition, the catch is created with no configuration dialog.
			tryCatchModel.CreateCatch(tryCatchModel.Script);
		}
		
		public void MoveUpCondition()
		{
			NumberedControlLogicModel NumberedControlLogicModel = (NumberedControlLogicModel)ComponentModel;
			// The icon learns of the new index through the ControlLogicIndexChanged subscription
			// made in the constructor, not from this method.
			NumberedControlLogicModel.MoveUpIndex();
		}

		public void MoveDownCondition()
		{
			NumberedControlLogicModel NumberedControlLogicModel = (NumberedControlLogicModel)ComponentModel;
			NumberedControlLogicModel.MoveDownIndex();
		}

		public void ToggleBreakpoint()
		{
			// Only the model changes here; the Breakpoint notification comes from the
			// constructor's subscription to the breakpoint field.
			ComponentModel.Breakpoint = !ComponentModel.Breakpoint;
		}

		public void DeleteBreakpoint()
		{
			// Unlike ToggleBreakpoint, this always leaves the breakpoint cleared, so calling it
			// twice has the same result as calling it once.
			ComponentModel.Breakpoint = false;
		}

		private void RefreshBreakpointMenu()
		{
			if (this.toggleBreakpointCommand != null)
			{
				// Mirrors SupportsBreakpoint at the time selection last changed; it is not
				// recomputed at any other time.
				this.toggleBreakpointCommand.IsEnabled = ComponentModel.SupportsBreakpoint;
			}
		}
	}
}
