/*
 * Turns a field into a link that opens a wizard for choosing a global schema, then reports the
 * chosen schema's name back to the field. The gsNamesNotToShow list is read once, when the editor
 * is built, and is passed to every dialog that editor opens. Each click builds a fresh dialog,
 * view model and page. No column or cell editor is offered.
 */
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.GlobalSchema;
using Sollador.DataSpider.WebStudio.Views.Controls.GlobalSchema;
using Sollador.DataSpider.WebStudio.Views.Controls.Wizard;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
	public class GlobalSchemaSelectionEditorFactory : FieldConstraintEditorFactory
	{
		public override FieldConstraintEditor CreateEditor( ConfigElementField field, EditorContext context )
		{
			LinkActionButton editor = new LinkActionButton(field.Property, context);
			string[] gsNamesNotToShow = (string[])field.FieldConstraint["gsNamesNotToShow"];

			editor.ActionPerformed += (s, e) =>
			{
				WizardDialog dialog = new WizardDialog(GlobalSchemaStrings.SelectGlobalSchema)
				{
					Height = 600,
					Width = 900
				};

				SelectGlobalSchemaPageViewModel viewModel = new SelectGlobalSchemaPageViewModel(Studio.StudioContext, gsNamesNotToShow);
				SelectGlobalSchemaPage page = new SelectGlobalSchemaPage()
				{
					DataContext = viewModel
				};
				page.Init();
				dialog.Append(page);

				dialog.Closed += (sender, args) =>
				{
					// Only a Finish close sends a selection; any other result leaves the field as
					// it was.
					if (args.Result != WizardDialogResult.Finish)
					{
						return;
					}

					StringParam param = new StringParam(viewModel.SelectedSchema.Name);
					field.OnActionPerformed(param, response => { });
				};

				dialog.Show(Studio.MainContentPanel);
			};

			return editor;
		}

		public override TColumn CreateColumn<TColumn>( FieldConstraint column, EditorContext context )
		{
			return default( TColumn );
		}

		public override FieldConstraintEditor CreateCellEditor( ConfigElementField field, EditorContext context )
		{
			return null;
		}
	}
}
