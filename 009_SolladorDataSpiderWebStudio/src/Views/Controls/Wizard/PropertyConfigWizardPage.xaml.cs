/*
 * Wizard page that tracks validation errors for one group of configurator fields. The constructor
 * subscribes to the configurator's reset, update and response-waiting events. Waiting locks the
 * page. Any reset, update or opening of the page rebuilds the error list if the configurator still
 * lists this group, raises ConfigFormUpdated, and then unlocks. CanFinish instead scans every
 * group, so an error in another group also blocks finishing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Wizard;
using Infragistics.Controls.Grids;
using Sollador.DataSpider.WebStudio.Models;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Wizard
{
	public partial class PropertyConfigWizardPage : WizardDialogPage
	{
		#region Definition : ConfigFormUpdated

		public event EventHandler ConfigFormUpdated = delegate { };

		#endregion

		#region Member

		/// <summary>
		/// Holds errors for this page's group only and is rebuilt in full on each constraint
		/// change; Errors hands out a copy.
		/// </summary>
		private readonly List<FieldConstraint> errorConstraints = new List<FieldConstraint>();

		#endregion

		#region Constructor

		public PropertyConfigWizardPage(string groupKey, WizardPropertyConfigurator configurator)
		{
			InitializeComponent();

			GroupKey = groupKey;
			Configurator = configurator;

			Configurator.ConstraintsReset += OnConstraintsReset;
			Configurator.ConstraintsUpdated += OnConstraintsUpdated;
			Configurator.ResponseWaitingStarted += OnResponseWaitingStarted;
			Opened += OnOpened;
		}

		#endregion

		#region Property

		public string GroupKey { get; private set; }

		public WizardPropertyConfigurator Configurator { get; private set; }

		public virtual bool CanFinish
		{
			get { return !HasErrors(); }
		}

		public ICollection<FieldConstraint> Errors
		{
			get { return errorConstraints.ToArray(); }
		}

		#endregion

		#region EventHandler

		private void OnConstraintsReset(object sender, ConstraintResetEventArgs e)
		{
			OnConstraintsUpdated();
		}

		private void OnConstraintsUpdated(object sender, ConstraintUpdatedEventArgs e)
		{
			OnConstraintsUpdated();
		}

		private void OnResponseWaitingStarted(object sender, EventArgs e)
		{
			IsLocked = true;
		}

		private void OnOpened(object sender, EventArgs e)
		{
			OnConstraintsUpdated();
		}

		private void OnConstraintsUpdated()
		{
			if (ContainsGroupKey())
			{
				// Clearing first means fields that have become valid drop out of the list.
				errorConstraints.Clear();
				foreach (var configElementField in Configurator.GetConfigElementFields(GroupKey))
				{
					if (HasErrors(configElementField.FieldConstraint))
						errorConstraints.Add(configElementField.FieldConstraint);
				}

				ConfigFormUpdated(this, EventArgs.Empty);
			}
			// Unlocking happens even when the group is absent, so a lock set by a response wait is
			// released by the next update.
			IsLocked = false;
		}

		#endregion

		#region Method

		private bool ContainsGroupKey()
		{
			foreach (var groupKey in Configurator.GetGroupKeys())
				if (groupKey == GroupKey)
					return true;
			return false;
		}

		private bool HasErrors()
		{
			foreach (var groupKey in Configurator.GetGroupKeys())
				foreach (var configElementField in Configurator.GetConfigElementFields(groupKey))
					if (HasErrors(configElementField.FieldConstraint))
						return true;
			return false;
		}

		private bool HasErrors(FieldConstraint constraint)
		{
			if (constraint.HasError || constraint.HasColumnErrors)
				return true;

			// A field may hold nested column constraints under the "columns" key. Each one is
			// checked recursively, so an error in any column makes the parent count as failing.
			if (constraint.ContainsConstraintValue("columns"))
			{
				var columns = (FieldConstraint[])constraint["columns"];
				foreach (var column in columns)
					if (HasErrors(column))
						return true;
			}
			return false;
		}

		#endregion
	}
}
