/*
 * Checks fill-in text that should hold a number. Each check writes an error message into a
 * FieldConstraint, or null when the value passes. The boolean and ValidationResult overloads run
 * the same checks on a throwaway constraint and report whether an error was set. The
 * natural-number check runs the number check first and then adds a test for negative values.
 */
using System;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using System.ComponentModel.DataAnnotations;
using Sollador.DataSpider.WebStudio.Resources.Designer.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class PropertyConfigUtil
    {
        public static void ValidateNaturalNumberFillinValue( FieldConstraint constraint, string value, string label )
        {
            ValidateNumberFillinValue( constraint, value, label );

            try
            {
                // A value that int.Parse rejects, including null, throws here, and the empty catch
                // keeps the message set above. For example, "abc" keeps the not-numeric message,
                // "-3" parses and gets the natural-number message, and "7" passes.
                int v = int.Parse( value );
                if ( v < 0 )
                {
                    constraint.ErrorMessage = string.Format( ScriptStrings.ConfigUtilNotNatualNumberErrorMessage, label );
                }
            }
            catch ( Exception )
            {
            }
        }

        public static bool ValidateNumberFillinValue( string value )
        {
            // The empty label only affects the message text, and only the error flag is returned.
            FieldConstraint tempConstraint = new FieldConstraint( "", "", "" );

            PropertyConfigUtil.ValidateNumberFillinValue( tempConstraint, value, "" );

            return !tempConstraint.HasError;
        }

        public static void ValidateNumberFillinValue( FieldConstraint constraint, string value, string label )
        {
            Assert.NotNull( constraint, "Constraint" );

            if ( string.IsNullOrEmpty( value ) )
            {
                constraint.ErrorMessage = string.Format( ScriptStrings.ConfigUtilNotDefinedErrorMessage, label );
                return;
            }

            // A value that includes a variable reference is accepted without any numeric check.
            if ( VariableUtil.IsVariableIncluded( value ) )
            {
                constraint.ErrorMessage = null;
                return;
            }

            int x;
            bool result = int.TryParse( value, out x );
            // On success the message is set to null, so an error from an earlier validation of the
            // same constraint does not remain.
            constraint.ErrorMessage = result ? null : string.Format( ScriptStrings.ConfigUtilNotNumericErrorMessage, label );

            return;
        }

        public static ValidationResult ValidateNaturalNumberFillinValue( string value, string label )
        {
            // The label flows only into the formatted message that the ValidationResult carries.
            FieldConstraint tempConstraint = new FieldConstraint( "", "", "" );
            ValidateNaturalNumberFillinValue( tempConstraint, value, label );
            if ( !tempConstraint.HasError )
            {
                return ValidationResult.Success;
            }
            return new ValidationResult( tempConstraint.ErrorMessage );
        }
    }
}
