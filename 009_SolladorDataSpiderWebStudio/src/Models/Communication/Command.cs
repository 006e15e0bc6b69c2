/*
 * Holds one named command with an optional status and an ordered list of Param children, and
 * offers a fluent builder over them. Each Param overload adds a child and remembers it as the
 * current one, and Attr then writes attributes to that most recent child, so Param must be called
 * before Attr. Lookups by name scan the list in insertion order.
 */
using System;
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Models.Communication
{
    public class Command
    {
        private readonly string name;
        private readonly string status;
        /// <summary>
        /// Holds the last param added through a Param overload. AddParam does not change it, so
        /// Attr after AddParam still targets the earlier param, and Attr before any Param call
        /// throws NullReferenceException.
        /// </summary>
        private Param currentSetterParam;
        private List<Param> paramList = new List<Param>();

        private Command()
        { }

        public Command(string name) : this(name, "")
        { }

        public Command(string name, string status)
        {
            this.name = name;
            this.status = status;
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public string Status
        {
            get
            {
                return this.status;
            }
        }

        public Param[] Params
        {
            get
            {
                return this.paramList.ToArray();
            }
        }

        public void AddParam(Param param)
        {
            this.paramList.Add(param);
        }

        public Command Param(string name, string text)
        {
            return Param(new Param(name, text));
        }

        public Command Param(string name)
        {
            return Param(new Param(name));
        }

        public Command Param(Param param)
        {
            currentSetterParam = param;
            AddParam(param);
            return this;
        }

        public Command Attr(string name, string value)
        {
            currentSetterParam.Attr(name, value);
            return this;
        }

        public Param[] GetParams(string name)
        {
            List<Param> list = new List<Param>();
            foreach (Param p in paramList)
            {
                if (p.Name.Equals(name))
                    list.Add(p);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Returns the first param whose name matches exactly (case-sensitive), or null.
        /// </summary>
        public Param GetParam(string name)
        {
            foreach (Param p in paramList)
            {
                if (p.Name.Equals(name))
                    return p;
            }
            return null;
        }
    }
}
