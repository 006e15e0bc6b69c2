/*
 * Holds the choices of a schema-loading page: load from a component, an XML file or a DTD file,
 * plus the selected component name and file paths. Every setter stores the value and raises
 * PropertyChanged with the property's name, even when the value is unchanged. Setting one source
 * flag leaves the other two untouched.
 */
using System.ComponentModel;

namespace Sollador.DataSpider.WebStudio.Mapper.Views
{
    public class LoadSchemaPageViewModel : INotifyPropertyChanged
    {
        private bool fromComponent = true;
        private bool fromXmlFile;
        private bool fromDtdFile;

        private string xmlFilePath;
        private string dtdFilePath;

        private readonly string[] componentNames;
        private string componentName;

        /// <summary>
        /// With at least one name, the first is preselected and component is the default source. An
        /// empty array switches the default to XML file and leaves ComponentName null. A null array
        /// throws on Length.
        /// </summary>
        public LoadSchemaPageViewModel(string[] componentNames)
        {
            this.componentNames = componentNames;

            if (componentNames.Length > 0)
            {
                this.componentName = componentNames[0];
            }
            else
            {
                this.fromComponent = false;
                this.fromXmlFile = true;
            }
        }

        public string[] ComponentNames
        {
            get { return componentNames; }
        }

        public string ComponentName
        {
            get
            {
                return componentName;
            }
            set
            {
                componentName = value;
                NotifyPropertyChanged("ComponentName");
            }
        }

        public string XmlFilePath
        {
            get { return xmlFilePath; }
            set
            {
                xmlFilePath = value;
                NotifyPropertyChanged("XmlFilePath");
            }
        }

        public string DtdFilePath
        {
            get { return dtdFilePath; }
            set
            {
                dtdFilePath = value;
                NotifyPropertyChanged("DtdFilePath");
            }
        }

        public bool FromComponent
        {
            get { return fromComponent; }
            set
            {
                fromComponent = value;
                NotifyPropertyChanged("FromComponent");
            }
        }

        public bool FromXmlFile
        {
            get { return fromXmlFile; }
            set
            {
                fromXmlFile = value;
                NotifyPropertyChanged("FromXmlFile");
            }
        }

        public bool FromDtdFile
        {
            get { return fromDtdFile; }
            set
            {
                fromDtdFile = value;
                NotifyPropertyChanged("FromDtdFile");
            }
        }

        /// <summary>
        /// Raises nothing when no handler is attached.
        /// </summary>
        private void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #region INotifyPropertyChanged 멤버

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
