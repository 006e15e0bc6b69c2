/*
 * Records whether a component has operations and the names of its operation groups, kept in the
 * order they were added.
 */
using System;
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Models.License {
    public class Operations {
        private readonly bool hasOperations;
        private readonly List<String> operationGroupList = new List<String>(); 

        public Operations(bool hasOperations) {
            this.hasOperations = hasOperations;
        }

        public void AddOperationGroup(String group) {
            operationGroupList.Add(group);
        }

        public bool HasOperations {
            get { return hasOperations; }
        }

        /// <summary>
        /// Returns a fresh array on each call, so changing it does not change the stored list.
        /// </summary>
        public String[] OperationGroups {
            get { return operationGroupList.ToArray(); }
        }
    }
}
