/*
 * Groups ModuleItems under a fixed name and display name; the list grows through AddModuleItems or
 * direct changes to ModuleItemsList.
 */
namespace Sollador.DataSpider.WebStudio.Models.GlobalResource
{
    using System.Collections.Generic;

    public class Category
    {
        #region Field

        private readonly string name;
        private readonly string displayName;
        private readonly List<ModuleItems > moduleItemsList = new List<ModuleItems >();

        #endregion Field

        #region Constructors

        public Category(string name, string displayName)
        {
            this.name = name;
            this.displayName = displayName;
        }

        #endregion Constructors

        #region Properties

        public string Name
        {
            get { return name; }
        }

        public string DisplayName
        {
            get { return displayName; }
        }

        /// <summary>
        /// Returns the live list, so callers can add or remove entries directly as well as through
        /// AddModuleItems.
        /// </summary>
        public List<ModuleItems > ModuleItemsList
        {
            get { return moduleItemsList; }
        }

        #endregion Properties

        #region Methods

        public void AddModuleItems(ModuleItems  moduleItems)
        {
            // Appends with no check for duplicates or null entries.
            moduleItemsList.Add(moduleItems);
        }

        #endregion Methods
    }
}
