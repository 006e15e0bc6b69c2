/*
 * Pairs a field constraint with the property it governs, and relays two kinds of notification:
 * ConstraintChanged when the constraint is replaced or re-announced, and ActionPerformed when a
 * caller requests an action along with a callback for its response. Key is read from the current
 * constraint, so replacing the constraint can change the key. Both events start with an empty
 * delegate, so raising them needs no null check.
 */
using System;
using Sollador.DataSpider.WebStudio.Models.Properties;
using System.Runtime.CompilerServices;
namespace Sollador.DataSpider.WebStudio.Models.PropertyConstraints
{
    /// <summary>
    /// config element의 정보를 모아둔다.
    /// </summary>
    public class ConfigElementField : ConfigElement
    {
        private Property property;
        private FieldConstraint constraint;
        public event EventHandler<ConstraintChangeEventArgs> ConstraintChanged = delegate { };
        public event Action<ConfigElementField, ActionParam, Action<ActionResponse>> ActionPerformed = delegate { };

        public ConfigElementField(FieldConstraint constraint, Property property)
        {
            this.constraint = constraint;
            this.property = property;
        }

        public void OnActionPerformed(Action<ActionResponse> callback)
        {
            // A null param is forwarded, so ActionPerformed handlers must accept an action without
            // parameters.
            OnActionPerformed(null, callback);
        }

        public void OnActionPerformed(ActionParam param, Action<ActionResponse> callback)
        {
            ActionPerformed(this, param, callback);
        }

        public String Key
        {
            get
            {
                return this.constraint.Key;
            }
        }

        public FieldConstraint FieldConstraint
        {
            get
            {
                return constraint;
            }
            set
            {
                constraint = value;
                // The event is raised on every set, even when the same constraint is assigned
                // again.
                NotifyConstraintChanged();
            }
        }

        public Property Property
        {
            get
            {
                return property;
            }
        }

        /// <summary>
        /// Can be called without replacing the constraint; handlers receive whatever constraint is
        /// current.
        /// </summary>
        public void NotifyConstraintChanged()
        {
            ConstraintChanged(this, new ConstraintChangeEventArgs(constraint));
        }
    }

    public class ConstraintChangeEventArgs: EventArgs
    {
        private readonly FieldConstraint constraint;

        public ConstraintChangeEventArgs(FieldConstraint constraint)
        {
            this.constraint = constraint;
        }

        public FieldConstraint FieldConstraint
        {
            get
            {
                return constraint;
            }
        }
    }
}
