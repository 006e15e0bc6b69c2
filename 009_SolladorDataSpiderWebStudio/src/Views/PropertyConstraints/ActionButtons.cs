/*
 * Property-editor controls that raise ActionPerformed when clicked, as a plain button or a
 * hyperlink. A factory picks between them from the constraint's buttonType entry, and the caption
 * comes from the constraint's label entry in SetConstraint. The factory routes each click to the
 * field's OnActionPerformed with a callback. That callback shows a message dialog or an error
 * dialog depending on the DialogResponse type. This factory supplies no grid column or cell
 * editor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Views.Controls;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class ActionButton : FieldConstraintEditor
    {
        /// <summary>
        /// Starts with an empty handler, so PerformAction can raise it with no subscribers.
        /// </summary>
        public event EventHandler ActionPerformed = (s, e) => { };

        public ActionButton(Property property, EditorContext context) : base(property, context)
        {
        }

        /// <summary>
        /// Called from the base constructor; the button has no caption until SetConstraint sets its
        /// content.
        /// </summary>
        protected override Control CreateControl()
        {
            Button button = new Button
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Center,
                Padding = new Thickness(8, 4, 8, 4)
            };
            button.Click += (s, e) => PerformAction();
            return button;
        }

        /// <summary>
        /// No separate label, since the caption is shown on the button itself.
        /// </summary>
        protected override LabelPosition DefaultLabelPosition
        {
            get { return LabelPosition.None; }
        }

        public override void SetConstraint(FieldConstraint constraint)
        {
            // The base applies visibility, enabled state, label position and indent first; Control
            // already exists because the base constructor created it.
            base.SetConstraint(constraint);
            ((ButtonBase)Control).Content = constraint["label"];
        }

        protected void PerformAction()
        {
            ActionPerformed(this, EventArgs.Empty);
        }
    }

    public class LinkActionButton : ActionButton
    {
        public LinkActionButton(Property property, EditorContext context) : base(property, context)
        {
        }

        /// <summary>
        /// Same click behavior as ActionButton, but on a right-aligned hyperlink; SetConstraint's
        /// ButtonBase cast still applies to it.
        /// </summary>
        protected override Control CreateControl()
        {
            HyperlinkButton button = new HyperlinkButton { HorizontalAlignment = HorizontalAlignment.Right };
            ControlUtil.AddDoubleClickPreventer(button);
            button.Click += (s, e) => PerformAction();
            return button;
        }
    }

    public class ActionButtonFactory : FieldConstraintEditorFactory
    {
        public override FieldConstraintEditor CreateEditor(ConfigElementField field, EditorContext context)
        {
            ActionButton button = null;
            // Any buttonType other than "button" or "link" throws before any handler is attached.
            switch ((string)field.FieldConstraint["buttonType"])
            {
                case "button":
                    button = new ActionButton(field.Property, context);
                    break;
                case "link":
                    button = new LinkActionButton(field.Property, context);
                    break;
                default:
                    throw new InvalidOperationException();
            }
            
            // Receives the field action's response. Responses that are not a DialogResponse, and
            // dialog types other than OK and Error, show nothing.
            Action<ActionResponse> callback = response =>
            {
                if (response is DialogResponse)
                {
                    DialogResponse dialog = (DialogResponse)response;
                    switch (dialog.Type)
                    {
                        case DialogResponse.DialogType.OK:
                            MessageDialog message = new MessageDialog(dialog.Title, dialog.Message);
                            message.Show(Studio.MainContentPanel);
                            break;
                        case DialogResponse.DialogType.Error:
                            DialogResponse.ThrowableInfo throwable = dialog.Throwable;
                            // When the response carries no throwable, the error dialog's stack
                            // trace text is empty.
                            ErrorDialog error = new ErrorDialog(ErrorDialog.DefaultTitle, dialog.Message, throwable == null ? "" : dialog.Throwable.StackTrace);
                            error.ShowError(Studio.MainContentPanel);
                            break;
                    }
                }
            };

            // Every click runs the field's action with the same callback.
            button.ActionPerformed += (s, e) => field.OnActionPerformed(callback);

            return button;
        }

        public override TColumn CreateColumn<TColumn>(FieldConstraint column, EditorContext context)
        {
            // This factory makes no column; for reference types default(TColumn) is null.
            return default(TColumn);
        }

        public override FieldConstraintEditor CreateCellEditor(ConfigElementField field, EditorContext context)
        {
            // This factory provides no cell editor.
            return null;
        }
    }
}
