/*
 * Prepares and runs the SQL statement the wizard builds. Update regenerates the text from the
 * wizard model. UpdateOptionList scans that text for ${...} placeholders and rebuilds the variable
 * list, keeping values already typed. ExecSQL can substitute those values before sending the
 * statement as a query or an update, and the result reaches the shared SQLWizardViewModel before
 * the caller's callback gets the return code. Update and UpdateOptionList need to run before
 * ExecSQL for the placeholders and values to match.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.DBCommon;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.SQLWizard;
using Sollador.DataSpider.WebStudio.Resources.PropertyEditor.SQLWizard;
using System.ComponentModel.DataAnnotations;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.SQLWizard.ViewModel
{
	public class ExecutionStatementControlViewModel : StudioBaseViewModel 
	{
		//For syntax highlight
		public readonly string VariableExpression = @"\$\{.+?\}";
		/// <summary>
		/// The spaces are part of the patterns: " AND" needs a leading space, so the AND inside
		/// BRAND is not highlighted, and "AS " needs a trailing one. The lazy .+? in
		/// VariableExpression makes "${a} = ${b}" two matches rather than one spanning both.
		/// </summary>
		public readonly string ReservedWords = @"(SELECT|AS |FROM|WHERE|ORDER BY| ASC| DESC|GROUP BY|INSERT INTO|VALUES|UPDATE|DELETE|SET| AND| OR|JOIN|INNER JOIN|OUTER JOIN|LEFT |RIGHT )";
		//For syntax highlight end

		private SQLWizardViewModel sqlWizardViewModel;

		private ObservableCollection<ExecOptionInfo> execOptionList;

		private string sqlStatement;

		/// <summary>
		/// Statement actually sent by the last ExecSQL, after any variable substitution.
		/// </summary>
		private string testStatement;

		private bool withVariables;

		public ExecutionStatementControlViewModel(StudioContext context, SQLWizardViewModel sqlWizardViewModel)
			: base(context)
		{
			this.sqlWizardViewModel = sqlWizardViewModel;
			this.execOptionList = new ObservableCollection<ExecOptionInfo>();
			this.sqlStatement = "";
			this.testStatement = "";
			this.withVariables = false;
		}

		public string SqlStatement
		{
			get { return this.sqlStatement; }
			set {
				this.sqlStatement = value;
				this.NotifyPropertyChanged("SqlStatement");
			}
		}

		public bool WithVariables
		{
			get { return this.withVariables; }
			set {
				if (this.withVariables == value) {
					return;
				}
				this.withVariables = value;
				this.NotifyPropertyChanged("WithVariables");
				this.NotifyPropertyChanged("TestStatementVisibility");
			}
		}

		public ObservableCollection<ExecOptionInfo> ExecOptionList
		{
			get { return this.execOptionList; }
			set {
				this.execOptionList = value;
				this.NotifyPropertyChanged("ExecOptionList");
			}
		}

		public ConfigElementField ConfigElementField
		{
			get {
				return this.sqlWizardViewModel.ConfigElementField;
			}
		}

		public void Update()
		{
			this.SqlStatement = SQLStatementGenerateUtil.GenerateStatement(this.sqlWizardViewModel.SqlWizardModel);
		}

		public void UpdateOptionList()
		{
			Regex regex = new Regex(this.VariableExpression);
			var findCollection = regex.Matches(this.sqlStatement);
			// With no placeholders the list is replaced by an empty one, which discards any typed
			// values.
			if (findCollection.Count == 0) {
				this.ExecOptionList = new ObservableCollection<ExecOptionInfo>();
				return;
			}


			// Entries are matched by variable name, so a value typed earlier survives
			// regeneration. For "${id} ${id} ${name}" with an old entry ${id}=5, the new list is
			// ${id}=5 followed by ${name} with an empty value, in order of first appearance.
			var oldList = new List<ExecOptionInfo>((this.execOptionList).ToArray());
			var newList = new List<ExecOptionInfo>();
			
			foreach (Match match in findCollection) {
				string varName = sqlStatement.Substring(match.Index, match.Length);
				var newinfo = new ExecOptionInfo(varName, "");
				var oldinfo = oldList.FirstOrDefault(item => item.VarName == varName);
				if (oldinfo != null) {
					// Contains relies on ExecOptionInfo.Equals, which compares names only, so a
					// repeated placeholder keeps a single entry.
					if (!newList.Contains(oldinfo)) {
						newList.Add(oldinfo);
					}
				
				}
				else {
					// A new name that repeats in the statement gets one entry as well.
					if (!newList.Contains(newinfo)) {
						newList.Add(newinfo);
					}
				}
			}
			this.ExecOptionList = new ObservableCollection<ExecOptionInfo>(newList);
		}

		public void ExecSQL(Action<QueryResultSetInfo.ExecReturnCode> callBackAction)
		{
			this.testStatement = this.sqlStatement;
			// The return code is reset before the asynchronous call, so the shared result reads as
			// not executed until the callback arrives.
			this.sqlWizardViewModel.ResultSetInfo.SQLReturnCode = QueryResultSetInfo.ExecReturnCode.NotExecuted;
			if (this.withVariables) {
				this.testStatement = this.CreateSqlWithVariables();
			}

			// SELECT statements go through ExecuteQuery and every other type through
			// ExecuteUpdate. Both callbacks store the result in the wizard first, and a null
			// callBackAction is allowed.
			if (this.sqlWizardViewModel.SqlStatementType == StatementType.Select) {
				DBConnection.ExecuteQuery(this.ConfigElementField, this.testStatement,
					(resultSet) => {
						sqlWizardViewModel.UpdateResultSet(resultSet);
						if (callBackAction != null) {
							callBackAction(resultSet.SQLReturnCode);
						}
					}
					);
			}
			else {
				DBConnection.ExecuteUpdate(this.ConfigElementField, this.testStatement,
					(resultSet) => {
						sqlWizardViewModel.UpdateResultSet(resultSet);
						if (callBackAction != null) {
							callBackAction(resultSet.SQLReturnCode);
						}
					}
					);
			}
		}

		private String CreateSqlWithVariables()
		{
			if ((this.execOptionList).Count == 0) {
				return this.sqlStatement;
			}
			var returnStatement = this.sqlStatement;
			foreach (var info in this.execOptionList) {
				string varName = info.VarName;
				// The dollar sign and braces are escaped to form a pattern for the literal
				// placeholder, and every occurrence is replaced. For example, ${id} becomes
				// \$\{id\}, which turns "WHERE x = ${id}" with value 5 into "WHERE x = 5".
				varName = varName.Replace("${", @"\$\{");
				varName = varName.Replace("}", @"\}");
				Regex regex = new Regex(varName);
				returnStatement = regex.Replace(returnStatement , info.VarValue);
			}
			return returnStatement;
		}
	}

	public class ExecOptionInfo
	{
		private string varname;
		private string varvalue;

		public ExecOptionInfo()
			: this("", "")
		{
		}

		public ExecOptionInfo(string varname, string varvalue)
		{
			this.varname = varname;
			this.varvalue = varvalue;
		}

		public string VarName
		{
			get {
				return this.varname;
			}
			set {
				this.varname = value;
			}
		}
		public string VarValue
		{
			get {
				return this.varvalue;
			}
			set {
				this.varvalue = value;
			}
		}
		/// <summary>
		/// Equality is by VarName alone and ignores the value, which lets UpdateOptionList find a
		/// placeholder whatever was typed for it.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is ExecOptionInfo)) {
				return false;
			}
			var other = (ExecOptionInfo)obj;

			if (this.VarName == other.VarName) {
				return true;
			}

			return false;
		}
	}
}
