using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Sollador.DataSpider.WebStudio.Models.ExecLog;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Logs;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Logs
{
    /// <summary>
    /// A search condition as the condition lists show it. The default item stands for all logs and
    /// carries no condition.
    /// </summary>
    public class SearchConditionItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        private readonly SearchCondition condition;
        private readonly string name;
        private string[] read;
        private bool isSelected;

        public SearchConditionItem(SearchCondition condition)
        {
            this.condition = condition;
            this.name = condition.Name;
            this.read = condition.Read;
        }

        internal SearchConditionItem(string name)
        {
            this.name = name;
        }

        public SearchCondition Condition
        {
            get { return condition; }
        }

        public string Name
        {
            get { return name; }
        }

        public string[] Matched
        {
            get { return condition.Matched; }
        }

        public string[] Read
        {
            get { return read; }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                PropertyChanged(this, new PropertyChangedEventArgs("IsSelected"));
            }
        }

        /// <summary>
        /// Takes the ids read as the server now holds them.
        /// </summary>
        public void UpdateReadId(string[] read)
        {
            this.read = read;
            PropertyChanged(this, new PropertyChangedEventArgs("Read"));
        }

        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>
    /// The default condition (all logs) and the user's own conditions; one item at most is
    /// selected.
    /// </summary>
    public class SearchConditionItemList
    {
        private readonly ObservableCollection<SearchConditionItem> defaultConditions = new ObservableCollection<SearchConditionItem>();
        private readonly ObservableCollection<SearchConditionItem> customConditions = new ObservableCollection<SearchConditionItem>();

        public SearchConditionItemList()
        {
            defaultConditions.Add(new SearchConditionItem(MyLogsStrings.AllLogLabel));
        }

        public ObservableCollection<SearchConditionItem> DefaultConditions
        {
            get { return defaultConditions; }
        }

        public ObservableCollection<SearchConditionItem> CustomConditions
        {
            get { return customConditions; }
        }

        /// <summary>
        /// The names of the user's conditions, for checking a new name against them.
        /// </summary>
        public string[] Names
        {
            get { return customConditions.Select(item => item.Name).ToArray(); }
        }

        /// <summary>
        /// No condition chosen counts as the default one, which shows every log.
        /// </summary>
        public static bool IsDefaultCondition(SearchConditionItem item)
        {
            return item == null || item.Condition == null;
        }

        /// <summary>
        /// Selects the item and no other; null leaves nothing selected.
        /// </summary>
        public void Select(SearchConditionItem item)
        {
            foreach (SearchConditionItem each in defaultConditions.Concat(customConditions))
            {
                each.IsSelected = each == item;
            }
        }

        /// <summary>
        /// The user's condition of that name, or null.
        /// </summary>
        public SearchConditionItem Search(string name)
        {
            return customConditions.FirstOrDefault(item => item.Name == name);
        }

        /// <summary>
        /// Empties the user's conditions; the default condition stays.
        /// </summary>
        public void Clear()
        {
            customConditions.Clear();
        }
    }
}
