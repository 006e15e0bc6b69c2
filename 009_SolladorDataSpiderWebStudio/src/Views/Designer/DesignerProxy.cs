/*
 * Reaches types in other assemblies by name at run time. Each method resolves a type through
 * CrossAssemblyTypeResolver, looks up a public static method by name and invokes it with the
 * caller's arguments, so this assembly needs no compile-time reference to the designer or mapper
 * code. The two factory methods return null when the result is not a UserControl.
 */
using System;
using System.Reflection;
using System.Windows.Controls;
using Sollador.DataSpider.WebStudio.Models;

namespace Sollador.DataSpider.WebStudio.Views.Designer
{
    public class DesignerProxy
    {
        public static void ShowCreateNewProjectDialog(StudioContext studioContext)
        {
            Type type = CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.Designer.Views.DesignerDialogLauncher");
            MethodInfo method = type.GetMethod("ShowCreateNewProjectDialog");
            // The null target means the resolved method must be static, and the argument array
            // must match its parameters in order and type.
            method.Invoke(null, new object[] {studioContext});
        }

        public static void EnablePspDataFlow(StudioContext studioContext, string[] repositoryPaths, bool enabled)
        {
            Type type = CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.Designer.Views.EnablePspDataFlowLauncher");
            MethodInfo method = type.GetMethod("EnablePspDataFlow");
            method.Invoke(null, new object[] {studioContext, repositoryPaths, enabled});
        }

        public static UserControl GenerateSchemaTree(string schemaXml)
        {
            Type type = CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.Mapper.Views.Schema.StandAloneSchemaTree");
            MethodInfo method = type.GetMethod("Create");
            // Exceptions thrown inside the invoked method arrive wrapped in a
            // TargetInvocationException.
            object ret = method.Invoke(null, new object[] { schemaXml });
            return ret as UserControl;
        }

        public static UserControl CreateReferersForm(StudioContext context, string schemaName)
        {
            Type type = CrossAssemblyTypeResolver.GetType("Sollador.DataSpider.WebStudio.Designer.Views.Schema.ReferersForm");
            MethodInfo method = type.GetMethod("Create");
            object ret = method.Invoke(null, new object[] { context, schemaName });
            return ret as UserControl;
        }
    }
}
