/*
 * Turns a variable name into the expression syntax for its type. Script, Component and Trigger
 * give ${name}, Environment gives %{name}, and any other value throws ArgumentException; the
 * doubled braces produce literal braces.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Variable
{
    public static class VariableTypeExtensions
    {
        public static string ToExpression(this VariableType type, string name)
        {
            switch (type)
            {
                case VariableType.Script:
                case VariableType.Component:
                case VariableType.Trigger:
                    return String.Format("${{{0}}}", name);
                case VariableType.Environment:
                    return String.Format("%{{{0}}}", name);
                default:
                    throw new ArgumentException(String.Format("Unknown VariableType: {0}", type));
            }
        }
    }
}
