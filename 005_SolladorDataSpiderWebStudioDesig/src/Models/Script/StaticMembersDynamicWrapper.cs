using System;
using System.Dynamic;
using System.Reflection;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    /// <summary>
    /// Lets late-bound code call the public static methods of a type that is resolved at run time
    /// (the mapper's schema classes, which live in another assembly): through dynamic,
    /// wrapper.Build(x) calls the type's static Build(x).
    /// </summary>
    public class StaticMembersDynamicWrapper : DynamicObject
    {
        private readonly Type type;

        public StaticMembersDynamicWrapper(Type type)
        {
            this.type = type;
        }

        /// <summary>
        /// The overload is chosen by the run-time types of the arguments.
        /// </summary>
        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            result = type.InvokeMember(binder.Name,
                BindingFlags.Public | BindingFlags.Static | BindingFlags.InvokeMethod, null, null, args);
            return true;
        }
    }
}
