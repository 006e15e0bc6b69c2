/*
 * Describes one server session, with its id, user, last-use time, description and host. A
 * SessionInfo is created only through the nested fluent builder, because the constructor is
 * private. Each builder wraps one instance, and every setter writes into it and returns the
 * builder. Info returns that same object, so setters called afterward still change it. A field
 * never set stays null, or DateTime.MinValue for LastUsed.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.Server
{
    public class SessionInfo
    {
        private String id;
        private String user;
        private DateTime lastUsed;
        private String description;
        private String host;

        private SessionInfo() { }

        public static SessionInfoBuilder Builder()
        {
            return new SessionInfoBuilder();
        }

        public String Id
        {
            get { return id; }
        }

        public String User
        {
            get { return user; }
        }

        public DateTime LastUsed
        {
            get { return lastUsed; }
        }

        public String Description
        {
            get { return description; }
        }

        public String Host
        {
            get { return host; }
        }

        /// <summary>
        /// Setters can be called in any order and any number of times; the last call to a setter
        /// decides that field.
        /// </summary>
        public class SessionInfoBuilder
        {
            private readonly SessionInfo info;

            public SessionInfoBuilder()
            {
                info = new SessionInfo();
            }

            public SessionInfoBuilder Id(String id)
            {
                info.id = id;
                return this;
            }

            public SessionInfoBuilder User(String user)
            {
                info.user = user;
                return this;
            }

            public SessionInfoBuilder LastUsed(DateTime lastUsed)
            {
                info.lastUsed = lastUsed;
                return this;
            }

            public SessionInfoBuilder Description(String description)
            {
                info.description = description;
                return this;
            }

            public SessionInfoBuilder Host(String host)
            {
                info.host = host;
                return this;
            }

            public SessionInfo Info
            {
                get { return info; }
            }
        }
    }
}
