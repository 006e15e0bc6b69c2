/*
 * A process-wide registry that maps constraint type names to editor factories and is filled
 * asynchronously from conf/FieldConstraints.xml. Initialize creates the instance and reads the
 * PropertyConstraints, TableConstraints and TreeConstraints sections. An entry with an editor
 * attribute is built at once through reflection. An entry without one is handed to a
 * ModuledFieldConstraintFactoryResolver that shares the dictionary. Those resolvers are then run
 * through ResolveList, and the callback is invoked at the end. Instance asserts that Initialize
 * has already been called.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Linq;
using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Resources.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Models.PropertyConstraints;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Views.PropertyConstraints
{
    public class FieldConstraintEditorFactoryManager : IFieldConstraintFactoryService
    {
        private static FieldConstraintEditorFactoryManager instance;
        public static void Initialize(Action callback = null)
        {
            // A later call skips loading and invokes the callback at once, even if the first load
            // has not finished, so factories may still be missing at that point.
            if(instance == null)
            {
                instance = new FieldConstraintEditorFactoryManager();
                instance.Init(() =>
                {
                    if(callback != null) callback();
                });
            }
            else
            {
                if(callback != null) callback();
            }
        }

        private readonly List<ModuledFieldConstraintFactoryResolver> resolverList = new List<ModuledFieldConstraintFactoryResolver>();
        private readonly Dictionary<string, FieldConstraintEditorFactory> fieldConstraintEditorFactories
            = new Dictionary<string, FieldConstraintEditorFactory>();

        private FieldConstraintEditorFactoryManager() { }

        private void Init(Action callback)
        {
            CommandUtil.GetXmlResourceAsync(@"conf/FieldConstraints.xml", fieldConstraints =>
            {
                // XContainer.Element returns null for a missing element, so each of the three
                // sections has to be present for the loop to run.
                var propertyConstraintsNode = fieldConstraints.Root.Element("PropertyConstraints");
                foreach (var constraint in propertyConstraintsNode.Elements("PropertyConstraint"))
                {
                    CreateFactory(constraint);
                }
                var tableConstraintsNode = fieldConstraints.Root.Element("TableConstraints");
                foreach (var constraint in tableConstraintsNode.Elements("TableConstraint"))
                {
                    CreateFactory(constraint);
                }
                var treeConstraintsNode = fieldConstraints.Root.Element("TreeConstraints");
                foreach (var constraint in treeConstraintsNode.Elements("TreeConstraint"))
                {
                    CreateFactory(constraint);
                }
                // Runs the resolvers through ResolveList with the caller's callback as the
                // continuation's context.
                Continuation<Action>.Invoke(ResolveList, callback);
            });
        }

        private IEnumerator ResolveList(Continuation<Action> context)
        {
            foreach (var constraintFactoryResolver in resolverList)
            {
                // Copies the loop variable so that each lambda captures its own resolver and
                // unsubscribes from that resolver.
                var resolver = constraintFactoryResolver;
                // Declared null first so that the lambda can refer to itself when removing the
                // subscription.
                EventHandler handler = null;
                handler = (s, e) =>
                {
                    // Resumes the continuation when the resolver reports Finished, then detaches
                    // so that a second Finished event does not advance it again.
                    context.DoNext();
                    resolver.Finished -= handler;
                };

                resolver.Finished += handler;
                resolver.Run();

                yield return null;
            }
            // Runs the Action held by the continuation once the loop has passed every resolver in
            // the list.
            context.Context();
        }

        private void CreateFactory(XElement constraint)
        {
            try
            {
                var type = constraint.Attribute("type").Value;

                var editorAttribute = constraint.Attribute("editor");

                // Without an editor attribute, a module attribute is required. The resolver
                // receives the shared dictionary so that it can add its factory there later.
                if(editorAttribute == null) //try to get editor from module assembly
                {
                    var module = constraint.Attribute("module").Value;

                    var constraintFactoryResolver = new ModuledFieldConstraintFactoryResolver(type,
                        module, fieldConstraintEditorFactories);
                    resolverList.Add(constraintFactoryResolver);
                    return;
                }

                var editorType = CrossAssemblyTypeResolver.GetType(editorAttribute.Value);
                if(editorType == null) throw new InvalidOperationException("FieldConstraintEditorFactoryManager: editor not"
                                                                           + " found: " + editorAttribute.Value);

                // The editor type needs a public parameterless constructor. Otherwise
                // GetConstructor returns null, and the exception that follows is wrapped below.
                var factory = (FieldConstraintEditorFactory)editorType.GetConstructor(new Type[0]).Invoke(new object[0]);

                // Dictionary.Add throws for a duplicate type name, which also ends up as the
                // wrapped error.
                fieldConstraintEditorFactories.Add(type, factory);
            }
            catch(Exception)
            {
                // Any failure, including a missing type or module attribute, is replaced with the
                // localized initialization message, and the original exception is not kept.
                throw new InvalidOperationException(PropertyConstraintsStrings.InitializeEditorFailureErrorMessage);
            }
        }

        public static FieldConstraintEditorFactoryManager Instance
        {
            get
            {
                Assert.NotNull(instance, "instance");
                return instance;
            }
        }

        public FieldConstraintEditorFactory GetFactory(string type)
        {
            // Throws KeyNotFoundException for an unknown type, so callers should check HasType
            // first. Factories that come from modules appear only after their resolver has
            // finished.
            return fieldConstraintEditorFactories[type];
        }

        public bool HasType(string type)
        {
            return fieldConstraintEditorFactories.ContainsKey(type);
        }
    }
}
