/*
 * Builds the property dialog model for one project script and writes the edited values back into
 * it. The constructor fills a list of config groups from the script's content, and binds each
 * field to a property kept in this class: basic info with conflict and lock labels, input/output
 * variable tables, transaction choice, large-data option, test execution arguments and comment.
 * Apply later reads those same properties back into the script, so every property field must be
 * set during construction. Whether the transaction and large-data groups appear depends on the
 * standalone flag and the parallel streaming flag. A name validator registered at construction
 * rejects empty, malformed or duplicate names.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using Sollador.DataSpider.Framework;
using Sollador.DataSpider.Framework.Util;

using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.IO;
using Sollador.DataSpider.WebStudio.Models.Project;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Controls;
using Sollador.DataSpider.WebStudio.Views.PropertyEditor;
using Sollador.DataSpider.WebStudio.Views.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Designer.Models.Project;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Services;

using Res = Sollador.DataSpider.WebStudio.Resources.Designer.Project.ProjectStrings;


namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
	/// <summary>
	/// Property editor context for a single script; the base class supplies Name, NameProperty,
	/// Groups and name validation hooks.
	/// </summary>
	public class ScriptPropertyConfigContext : TemplatePropertyConfigViewModel
    {
		private readonly ProjectModel project;
		private readonly ScriptModel script;
		/// <summary>
		/// Starts empty and is filled in the constructor on both branches, either from the dialog
		/// default logic or from the stored attribute, so Apply can always parse it as an integer.
		/// </summary>
		private readonly SimpleProperty transaction = new SimpleProperty("transaction", "");
		/// <summary>
		/// Holds "True"/"False" text from bool.ToString. When the large-data group is not shown
		/// (parallel streaming), it keeps "False", and Apply writes false to the script.
		/// </summary>
		private readonly SimpleProperty largeData = new SimpleProperty("largeData", false.ToString());
		private readonly SimpleProperty testExecution = new SimpleProperty("testExecution", false.ToString());
		private readonly SimpleProperty comment = new SimpleProperty("comment", "");
		/// <summary>
		/// Assigned inside CreateIOTableConfigGroup; with outputVariables it backs the two
		/// read-only variable tables.
		/// </summary>
		private TableProperty inputVariables;
		private TableProperty outputVariables;
		/// <summary>
		/// Assigned inside CreateTestExecutionConfigGroup. Apply reads its rows by index, so it
		/// must exist before Apply runs.
		/// </summary>
		private TableProperty testExecutionArgs;

		

        public ScriptPropertyConfigContext(ProjectModel project, ScriptModel script, bool isStandalone)
		{
			this.project = project;
			this.script = script;
			// Shows only the last path segment: a script named "folder/sub/load" is edited as
			// "load", and Apply puts the folder prefix back.
			base.Name = ArrayUtil.LastOf(script.Name.Split('/'));
			Groups.Add(CreateBasicConfigGroup(project, script));
			Groups.Add(CreateIOTableConfigGroup(script.ScriptContent.Variables.Children));
			// Only a non-standalone script gets a transaction group. A standalone one keeps its
			// stored attribute unchanged, so Apply writes the same number back.
			if (!isStandalone) {
				Groups.Add(CreateTransactionConfigGroup(script.ScriptContent.IsParallelStreaming, script.ScriptContent.TransactionAttribute));
			} else {
				transaction.Value = script.ScriptContent.TransactionAttribute.ToString();
			}
			// The large-data option is offered only when the script is not parallel streaming.
			if (!script.ScriptContent.IsParallelStreaming) {
				Groups.Add(CreateLargeDataConfigGroup(script.ScriptContent.IsSupportsLargeData));
			}
			Groups.Add(CreateTestExecutionConfigGroup(script.ScriptContent.HasTestArgumentValues, script.ScriptContent.Variables.Children));
			Groups.Add(CreateCommentConfigGroup(script.ScriptContent.Comment));

			// 스크립트 이름의 유효성 체크
			AddNameValidator(GetNameValidationResult);
		}

		public override string Header {
			get {
				return Res.ScriptPropertyHeader;
			}
		}
		public override string DisplayName {
			get {
				return Res.ScriptPropertyTitle;
			}
		}
		public override string Description {
			get {
				return Res.ScriptPropertyDescription;
			}
		}

		/// <summary>
		/// Pack-style resource path to the large script icon in the designer assembly.
		/// </summary>
		public string ImageUri {
			get {
				return "/WebStudio.Designer;component/Images/Script_large.png";
			}
		}

		/// <summary>
		/// Returns every bound property, including largeData and transaction even when their groups
		/// were not added to the dialog.
		/// </summary>
		public override WebStudio.Models.Properties.Property[] GetProperties()
		{
			return new WebStudio.Models.Properties.Property[] {
				base.NameProperty,
				inputVariables,
				outputVariables,
				transaction,
				largeData,
				testExecution,
				testExecutionArgs,
				comment,
			};
		}

		private ConfigElementGroup CreateBasicConfigGroup(ProjectModel project, ScriptModel script)
		{
			var fields = new List<ConfigElementField>();

			// One shared placeholder property backs all the read-only label fields, since labels
			// carry no editable value.
			var emptyProperty = new SimpleProperty("label", "");
			// conflict
			if (script.IsConflicting) {
				fields.Add(new ConfigElementField(FieldConstraintUtil.CreateLabel("conflictLabel", "basic", Res.ScriptPropertyConflictInfoLabel), emptyProperty));
				var conflictMessage = FieldConstraintUtil.CreateLabel("conflictMessage", "basic", Res.ScriptPropertyConflictMessage);
				// indentDepth nests labels under their heading: 1 for the message, 2 for the
				// server and local details beneath it.
				conflictMessage["indentDepth"] = 1;
				fields.Add(new ConfigElementField(conflictMessage, emptyProperty));
				var versionInfo	= project.ConflictVersionInfo;
				if (project.ConflictVersionInfo != null) {
					var conflictServerModified = FieldConstraintUtil.CreateLabel("conflictServerModified", "basic", Res.ScriptPropertyConflictLastModifiedOnServerLabel + versionInfo.Modified);
					conflictServerModified ["indentDepth"] = 2;
					fields.Add(new ConfigElementField(conflictServerModified, emptyProperty));
					var conflictServerModifier = FieldConstraintUtil.CreateLabel("conflictServerModifier", "basic", Res.ScriptPropertyConflictLastModifiedOnServerLabel + versionInfo.Modifier);
					conflictServerModifier["indentDepth"] = 2;
					fields.Add(new ConfigElementField(conflictServerModifier, emptyProperty));
					var conflictComment = FieldConstraintUtil.CreateLabel("conflictComment", "basic", Res.ScriptPropertyConflictCommentLabel + versionInfo.Comment);
					conflictComment["indentDepth"] = 2;
					fields.Add(new ConfigElementField(conflictComment, emptyProperty));
					var conflictLocalModified = FieldConstraintUtil.CreateLabel("conflictLocalModified", "basic", Res.ScriptPropertyConflictLastModifiedOnLocalLabel + script.LastModified);
					conflictLocalModified["indentDepth"] = 2;
					fields.Add(new ConfigElementField(conflictLocalModified, emptyProperty));
				}
			}
			// lock
			bool isLocked = script.IsLocked;
			var isLockedString = isLocked ? Res.ScriptPropertyLockStatusIsLocked : Res.ScriptPropertyLockStatusUnLocked;
			var lockInfoStatus = FieldConstraintUtil.CreateLabel("lockInfoStatus", "basic", Res.ScriptPropertyLockStatusLabel + isLockedString);
			lockInfoStatus["indentDepth"] = 1;
			fields.Add(new ConfigElementField(FieldConstraintUtil.CreateLabel("lockInfoLabel", "basic", Res.ScriptPropertyLockInfoLabel), emptyProperty));
			fields.Add(new ConfigElementField(lockInfoStatus, emptyProperty));
			if (isLocked) {
				var lockInfo = script.LockInfo;
				var lockInfoOnwer = FieldConstraintUtil.CreateLabel("lockInfoOnwer", "basic", Res.ScriptPropertyLockOwnerLabel + lockInfo.UserName);
				lockInfoOnwer["indentDepth"] = 1;
				fields.Add(new ConfigElementField(lockInfoOnwer, emptyProperty));
				var lockInfoHost = FieldConstraintUtil.CreateLabel("lockInfoHost", "basic", Res.ScriptPropertyLockHostLabel + lockInfo.HostName);
				lockInfoHost["indentDepth"] = 1;
				fields.Add(new ConfigElementField(lockInfoHost, emptyProperty));
				var lockInfoDate = FieldConstraintUtil.CreateLabel("lockInfoDate", "basic", Res.ScriptPropertyLockDateLabel + lockInfo.LockedDate);
				lockInfoDate["indentDepth"] = 1;
				fields.Add(new ConfigElementField(lockInfoDate, emptyProperty));
			}
			return new SimpleConfigElementGroup("basic", Res.ScriptPropertyBasicInfoGroup, fields.ToArray());
		}
		
		private ConfigElementGroup CreateIOTableConfigGroup(VariableModel[] variables)
		{
			var inputTableColumn = CreateVariableTableColumn("inputTable");
			var inputTableField = FieldConstraintUtil.CreateTable("inputTable", "ioTable", Res.ScriptPropertyInputTableLabel, inputTableColumn);
			// Column keys must match the constraint keys built by CreateVariableTableColumn,
			// including the "initalVal" spelling, or cells will not line up with columns.
			this.inputVariables = new TableProperty("inputTable", "varName", "varType", "initalVal");
			var outputTableColumn = CreateVariableTableColumn("outputTable");
			var outputTableField = FieldConstraintUtil.CreateTable("outputTable", "ioTable", Res.ScriptPropertyOutputTableLabel, outputTableColumn);
			this.outputVariables = new TableProperty("outputTable", "varName", "varType", "initalVal");
			// A variable flagged as both input and output appears in both tables. Variables with
			// neither flag appear in neither.
			foreach (var variable in variables) {
				if (variable.InputParam) {
					this.inputVariables.AddRow(new[] { variable.Name, IoTypeHelper.ToDisplayString(variable.ValueType), variable.InitialValue });
				}
				if (variable.OutputParam) {
					this.outputVariables.AddRow(new[] { variable.Name, IoTypeHelper.ToDisplayString(variable.ValueType), variable.InitialValue });
				}
			}
			var group = new SimpleConfigElementGroup("ioTable", Res.ScriptPropertyIOGroup, new[] { new ConfigElementField(inputTableField, this.inputVariables), new ConfigElementField(outputTableField, this.outputVariables) });
			return group;
		}

		/// <summary>
		/// Builds name, type and initial value columns, all marked non-editable, so the I/O tables
		/// are display only.
		/// </summary>
		private static FieldConstraint[] CreateVariableTableColumn(string groupKey)
		{
			var list = new List<FieldConstraint>();
			var varName = FieldConstraintUtil.CreateFillin("varName", groupKey, Res.ScriptPropertyVarNameLabel);
			varName.SetConstraintValue("editable", new ConstraintValue(typeof(bool), false));
			list.Add(varName);
			var varType = FieldConstraintUtil.CreateFillin("varType", groupKey, Res.ScriptPropertyVarTypeLabel);
			varType.SetConstraintValue("editable", new ConstraintValue(typeof(bool), false));
			list.Add(varType);
			var varVal = FieldConstraintUtil.CreateFillin("initalVal", groupKey, Res.ScriptPropertyVarInitialValueLabel);
			varVal.SetConstraintValue("editable", new ConstraintValue(typeof(bool), false));
			list.Add(varVal);
			return list.ToArray();
		}

		private ConfigElementGroup CreateTransactionConfigGroup(bool isParallelStreaming, int transactionAttribute)
		{
			// The default sentinel is replaced with a concrete choice: parallel streaming gets 3
			// (REQUIRED), otherwise 2 (SUPPORTS).
			if (transactionAttribute == Models.Script.ScriptContent.TransactionAttributeDefaultValue) {
				transactionAttribute = isParallelStreaming ? 3 : 2;
			}
			// The stored value is the numeric text that matches an Item.Value below, which selects
			// the radio button.
			transaction.Value = transactionAttribute.ToString();
			var items = new List<Item>();
			// Parallel streaming scripts are offered only values 3 to 5. Non-parallel scripts get
			// all six options, 0 to 5.
			if(!isParallelStreaming){
				items.Add(new Item {Value = 0.ToString(), DisplayString="NEVER"});
				items.Add(new Item {Value = 1.ToString(), DisplayString="NOT_SUPPORTED"});
				items.Add(new Item {Value = 2.ToString(), DisplayString="SUPPORTS"});
			}
			items.Add(new Item {Value = 3.ToString(), DisplayString="REQUIRED"});
			items.Add(new Item {Value = 4.ToString(), DisplayString="REQUIRES_NEW"});
			items.Add(new Item {Value = 5.ToString(), DisplayString="MANDATORY"});
			var transactionLabel = FieldConstraintUtil.CreateVirtilacalRadiobuttonMulti("transactionMulti", "transaction", Res.ScriptPropertyTransactionLabel, items.ToArray());
			return new SimpleConfigElementGroup("transaction", Res.ScriptPropertyTransactionGroup, new[] { new ConfigElementField(transactionLabel, transaction) });
		}
		
		
		private ConfigElementGroup CreateLargeDataConfigGroup(bool isSupportsLargeData)
		{
			// Stored as "True"/"False" so the checkbox and bool.Parse in Apply can read it.
			largeData.Value = isSupportsLargeData.ToString();

			// Placeholder property for the two information fields, which hold no value of their
			// own.
			var dummy = new SimpleProperty("label", "");
			var group = new SimpleConfigElementGroup("largeData", Res.ScriptPropertyLargeDataConfigGroup, new ConfigElementField[] {
				new ConfigElementField(FieldConstraintUtil.CreateCheckBox("largeData", "largeData", Res.ScriptPropertyLargeDataEnableLabel), largeData),
				new ConfigElementField(FieldConstraintUtil.CreateInformation("largeDataHelp", "largeData", "", Res.ScriptPropertyLargeDataHelpTitle, Res.ScriptPropertyLargeDataHelpDescription), dummy),
				new ConfigElementField(FieldConstraintUtil.CreateInformation("largeDataIconHelp", "largeData", "", Res.ScriptPropertyLargeDataIconHelpTitle, Res.ScriptPropertyLargeDataIconHelpDescription), dummy),
			});
			return group;
		}

		private ConfigElementGroup CreateTestExecutionConfigGroup(bool hasTestArgumentValues, VariableModel[] variables) 
		{
			// Always true, so every column starts enabled whatever the checkbox holds. Only the
			// change handler below switches them later.
			bool hasEnabled = true;
			// colmn 설정
			var columnColl = new List<FieldConstraint>();
			// column [0]
			var varNameColumn = FieldConstraintUtil.CreateFillin("varName", "testExecution", Res.ScriptPropertyVarNameLabel);
			varNameColumn.SetConstraintValue("editable", new ConstraintValue(typeof(bool), false));
			varNameColumn.SetConstraintValue("enabled", new ConstraintValue(typeof(bool), hasEnabled));
			columnColl.Add(varNameColumn);
			// column [1]
			var varTypeColumn = FieldConstraintUtil.CreateFillin("varType", "testExecution", Res.ScriptPropertyVarTypeLabel);
			varTypeColumn.SetConstraintValue("editable", new ConstraintValue(typeof(bool), false));
			varTypeColumn.SetConstraintValue("enabled", new ConstraintValue(typeof(bool), hasEnabled));
			columnColl.Add(varTypeColumn);
			// column [2]
			var varVal = FieldConstraintUtil.CreateFillin("initalVal", "testExecution", Res.ScriptPropertyVarInitialValueLabel);
			varVal.SetConstraintValue("editable", new ConstraintValue(typeof(bool), false));
			varVal.SetConstraintValue("enabled", new ConstraintValue(typeof(bool), hasEnabled));
			columnColl.Add(varVal);
			// column [3]
			var testValColumn = FieldConstraintUtil.CreateFillin("testVal", "testExecution", Res.ScriptPropertyVarTestValueLabel);
			// Of the four columns, only the test value column is editable.
			testValColumn.SetConstraintValue("editable", new ConstraintValue(typeof(bool), hasEnabled));
			testValColumn.SetConstraintValue("enabled", new ConstraintValue(typeof(bool), hasEnabled));
			columnColl.Add(testValColumn);

			// 테이블 생성
			var testExecTableColumn = FieldConstraintUtil.CreateTable("testExecutionArgs", "testExecution", Res.ScriptPropertyTestExecTableLabel, columnColl.ToArray());

			// Column order matters: Apply takes the variable name from index 0 and the test value
			// from index 3.
			testExecutionArgs = new TableProperty("testExecutionArgs", "varName", "varType", "initalVal", "testVal");
			// Only input parameters get a row, since test arguments are supplied to inputs.
			foreach (var variable in variables) {
				if (variable.InputParam) {
					testExecutionArgs.AddRow(new[] { variable.Name, IoTypeHelper.ToDisplayString(variable.ValueType), variable.InitialValue, variable.TestArgValue });
				}
			}

			var testExecEnable = FieldConstraintUtil.CreateCheckBox("testExecution", "testExecution", Res.ScriptPropertyTestExecEnableLabel);
			// The checkbox starts from whether the script already has test argument values.
			this.testExecution.Value = hasTestArgumentValues.ToString();
			var group = new SimpleConfigElementGroup("testExecution", Res.ScriptPropertyTestExecGroup, new[] { new ConfigElementField(testExecEnable, this.testExecution), new ConfigElementField(testExecTableColumn, this.testExecutionArgs) });


			// 체인지 이벤트가 발생할때.
			testExecution.PropertyValueChanged += (s, e) => {
				// The event's new value is the property itself; its text is parsed as a bool, so
				// it must stay "True" or "False".
				bool nowValue = bool.Parse((e.NewValue as SimpleProperty).Value);
				varNameColumn.SetConstraintValue("enabled", new ConstraintValue(typeof(bool), nowValue));
				varTypeColumn.SetConstraintValue("enabled", new ConstraintValue(typeof(bool), nowValue));
				testValColumn.SetConstraintValue("editable", new ConstraintValue(typeof(bool), nowValue));
				testValColumn.SetConstraintValue("enabled", new ConstraintValue(typeof(bool), nowValue));
				group.NotifyPropertyChanged();
			};

			return group;
		}

		private ConfigElementGroup CreateCommentConfigGroup(string commentStr)
		{
			comment.Value = commentStr;
			var commentLabel = FieldConstraintUtil.CreateMultipleLineFillin("comment", "comment", Res.ScriptPropertyCommentLabel);
			var group = new SimpleConfigElementGroup("comment", Res.ScriptPropertyCommentGroup, new[] { new ConfigElementField(commentLabel, comment) });
			return group;
		}

		/// <summary>
		/// Writes all edited properties back into the script, then persists if needed and finally
		/// invokes the optional callback.
		/// </summary>
		public override void Apply(Action callback = null) {
			// Rebuilds the full path from the original folder prefix: "a/b/old" edited to "new"
			// becomes "a/b/new"; a top-level name is replaced outright.
			if (script.Name.Contains("/")) {
				var folderPath = script.Name.Substring(0, script.Name.LastIndexOf("/"));
				script.Name = folderPath + "/" + Name;
			} else {
				script.Name = Name;
			}
			// Parses are unguarded, so the property values must stay in the formats set during
			// construction.
			script.ScriptContent.TransactionAttribute = int.Parse(transaction.Value);
			script.ScriptContent.IsSupportsLargeData = bool.Parse(largeData.Value);
			bool hasTestArgumentValues = bool.Parse(testExecution.Value);
			script.ScriptContent.HasTestArgumentValues = hasTestArgumentValues;

			// Each table row is matched to a script variable by name (column 0). Rows with no
			// matching variable are skipped.
			for (int i = 0; i < testExecutionArgs.RowCount; i++) {
				string[] row = testExecutionArgs.GetRow(i);
				VariableModel thisRow = ArrayUtil.Find(script.ScriptContent.Variables.Children, variable => variable.Name == row[0]);
				if (thisRow != null) {
					// Index 3 is the test value column.
					thisRow.TestArgValue = row[3]; // 4번째 열이 테스트 값 열이므로
				}
			}
			
			script.ScriptContent.Comment = comment.Value;
			// Persists through the script service only when container models are not loaded. The
			// call is started asynchronously and not awaited before the callback runs.
			if (!script.ScriptContent.ContainerModelsLoaded) {
				var service = script.ScriptContent.DesignerContext.GetService<IScriptService>();
				service.UpdateScriptPropertyAsync(this.script, null, null);
			}
			if (callback != null) {
				callback();
			}
		}

		/// <summary>
		/// Validates a candidate display name (last path segment only) and returns Success or an
		/// error message.
		/// </summary>
		public ValidationResult GetNameValidationResult(string name)
		{
			if (String.IsNullOrWhiteSpace(name)) {
				return new ValidationResult(Res.ScriptNameRequiredErrorMessage);
			}
			// 스크립트를 추가하려는 폴더 내에 같은 이름의 항목이 있는지 확인한다.
			var thisName = script.Name;
			var currentName = ArrayUtil.LastOf(thisName.Split('/'));
			// Keeping the current name passes straight through, so the script is never reported as
			// a duplicate of itself.
			if (name != currentName) {
				// '/' is the path separator, so it cannot appear in a segment; '$' is rejected as
				// well.
				if (name.Contains("/") || name.Contains("$")) {
					return new ValidationResult(Res.ScriptNameInvalidErrorMessage);
				}
				// Compares against the other entries in the script's parent folder; any exact
				// match is a duplicate.
				var parentFolder = ProjectModelUtil.GetParentFolder(project, thisName);
				var childNames = ProjectModelUtil.GetChildNames(project, parentFolder);
				if (childNames.Any(otherName => otherName == name)) {
					return new ValidationResult(Res.ScriptNameDuplicateErrorMessage);
				}
			}
			return ValidationResult.Success;
		}
	}
}
