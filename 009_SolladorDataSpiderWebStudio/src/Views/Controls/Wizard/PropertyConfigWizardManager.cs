/*
 * Shows a property-config wizard that is built each time the configurator raises ConstraintsReset,
 * not when ShowWizard is called. The first reset creates the dialog through CreateHandler and
 * centers it. Each later reset closes the open dialog, creates a fresh one and reopens it at the
 * old position and size. ClosedHandler is attached to every dialog created this way.
 */
using System;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Wizard;
using Infragistics.Controls.Interactions;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Wizard {

    public class PropertyConfigWizardManager<TArg> {

        public WizardCreateHandler<TArg> CreateHandler {
            private get;
            set;
        }

        public EventHandler<WizardDialogEventArgs> ClosedHandler {
            private get;
            set;
        }

        public void ShowWizard(WizardPropertyConfigurator configurator, TArg arg, Panel owner) {
            // This check runs once, when the subscription is made; the reset handler reads
            // CreateHandler again on each reset.
            if (CreateHandler == null) {
                throw new InvalidOperationException("CreateHandler must be set before calling ShowWizard.");
            }
            WizardDialog wizard = null;
            configurator.ConstraintsReset += delegate(object s, ConstraintResetEventArgs args) {
                var move = false;
                var top = -1d;
                var left = -1d;
                var width = -1d;
                var height = -1d;
                // wizard is null only before the first reset, so the recorded geometry is used
                // only for rebuilds.
                if (wizard != null) {
                    top = wizard.Top;
                    left = wizard.Left;
                    width = wizard.Width;
                    height = wizard.Height;
                    wizard.Close();
                    move = true;
                }
                wizard = CreateHandler(configurator, arg);
                wizard.Closed += ClosedHandler;
                if (move) {
                    wizard.Top = top;
                    wizard.Left = left;
                    wizard.Width = width;
                    wizard.Height = height;
                    wizard.Show(owner, StartupPosition.Manual);
                } else {
                    wizard.Show(owner, StartupPosition.Center);
                }
            };
        }

    }

}
