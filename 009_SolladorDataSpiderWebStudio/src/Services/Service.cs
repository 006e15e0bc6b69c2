/*
 * Describes a registered service by its name, owner, project, version, registration value and jar
 * file path. The name is fixed at construction. The other fields are written only by
 * ServiceBuilder, whose chained setters change the one Service it created. Services compare by
 * name, so sorting a list of them orders it by name.
 */
using System;
using Sollador.DataSpider.WebStudio.Models;

namespace Sollador.DataSpider.WebStudio.Services {
    public class Service : IComparable<Service>{
        private readonly string name;
        private string owner;
        private string project;
        private string version;
        private long registered;
        private string jarFilePath;

        /// <summary>
        /// Private, so a Service can only be obtained through Create and its builder; the name
        /// cannot change afterwards.
        /// </summary>
        private Service(string name) {
            this.name = name;
        }

        public static ServiceBuilder Create(string name) {
            return new ServiceBuilder(name);
        }

        public string Name {
            get { return name; }
        }

        public string Owner {
            get { return owner; }
        }

        public string Project {
            get { return project; }
        }

        public string Version {
            get { return version; }
        }

        public long Registered {
            get { return registered; }
        }

        public string JarFilePath {
            get { return jarFilePath; }
        }

        /// <summary>
        /// Compares by Name alone, using the culture-sensitive string.CompareTo, so two services
        /// with equal names rank the same whatever their version or owner. A null Name on this
        /// instance throws, while a null Name on other sorts before this one.
        /// </summary>
        public int CompareTo(Service other) {
            return Name.CompareTo(other.Name);
        }

        public class ServiceBuilder {
            private readonly Service service;

            public ServiceBuilder(string name) {
                service = new Service(name);
            }

            public ServiceBuilder Owner(string owner) {
                service.owner = owner;
                return this;
            }

            public ServiceBuilder Project(string project) {
                service.project = project;
                return this;
            }

            public ServiceBuilder Version(string version) {
                service.version = version;
                return this;
            }

            public ServiceBuilder Registered(long registered) {
                service.registered = registered;
                return this;
            }

            public ServiceBuilder JarFilePath(string jarFilePath) {
                service.jarFilePath = jarFilePath;
                return this;
            }

            /// <summary>
            /// Returns the builder's own instance, not a copy, so setter calls made after ToService
            /// still change the returned Service.
            /// </summary>
            public Service ToService() {
                return service;
            }
        }
    }
}
