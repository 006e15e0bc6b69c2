/*
 * Loads the license's server and option components in manager callbacks and adds them to
 * observable collections. Bound grids fill in as the data arrives. License name and OEM status are
 * read straight from LicenseInfo. The current selection is held as a ComponentInfoViewModel, which
 * exposes a component's fields and turns its operation groups into display text.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using Sollador.DataSpider.WebStudio.Models.License;
using Sollador.DataSpider.WebStudio.Resources.ControlPanel.Tools.DSServer;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.DSServer
{
    /// <summary>
    /// 라이선스 정보 뷰모델
    /// </summary>
    public class LicenseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Shared placeholder, so SelectedComponent is never null before the user picks a row.
        /// </summary>
        private static readonly ComponentInfo EmptyComponentInfo = ComponentInfo.Init().Info;

        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        /// <summary>
        /// Exposed only as IEnumerable, but grids bound to them still see each Add made by the
        /// callbacks below.
        /// </summary>
        private readonly ObservableCollection<ComponentInfo> serverComponents = new ObservableCollection<ComponentInfo>();
        private readonly ObservableCollection<ComponentInfo> optionComponents = new ObservableCollection<ComponentInfo>();
        private ComponentInfoViewModel selectedComponent = new ComponentInfoViewModel(EmptyComponentInfo);

        public LicenseViewModel()
        {
            var licenseManager = Models.License.LicenseManager.Instance;

            // Items are appended when the callback runs, so the collections start empty after
            // construction.
            licenseManager.GetServerComponents(comps =>
                                                   {
                                                       foreach (var comp in comps)
                                                       {
                                                           serverComponents.Add(comp);
                                                       }
                                                   });

            licenseManager.GetOptionComponents(comps =>
                                                   {
                                                       foreach (var comp in comps)
                                                       {
                                                           optionComponents.Add(comp);
                                                       }
                                                   });
        }

        public string LicenseName
        {
            get
            {
                return LicenseInfo.Name;
            }
        }

        /// <summary>
        /// False only for an OEM package; LicenseInfoPanel uses this to hide the Type column.
        /// </summary>
        public bool IsNotOem
        {
            get
            {
                return LicenseInfo.Type != LicensePackageType.Oem;
            }
        }

        public System.Collections.Generic.IEnumerable<ComponentInfo> ServerComponents
        {
            get { return serverComponents; }
        }

        public System.Collections.Generic.IEnumerable<ComponentInfo> OptionComponents
        {
            get { return optionComponents; }
        }

        public ComponentInfoViewModel SelectedComponent
        {
            get { return selectedComponent; }
            set
            {
                selectedComponent = value;
                // Raised on every assignment, with no equality check, so the detail bindings
                // refresh.
                PropertyChanged(this, new PropertyChangedEventArgs("SelectedComponent"));
            }
        }
    }

    /// <summary>
    /// 컴포넌트 정보 뷰모델
    /// </summary>
    public class ComponentInfoViewModel
    {
        private readonly ComponentInfo comp;

        /// <summary>
        /// Read-only wrapper: each property passes the wrapped component's value through, with
        /// Operations formatted for display.
        /// </summary>
        public ComponentInfoViewModel(ComponentInfo comp)
        {
            this.comp = comp;
        }

        public string Name
        {
            get { return comp.Name; }
        }

        public string Type
        {
            get { return comp.Type; }
        }

        public string Version
        {
            get { return comp.Version; }
        }

        public ILicenseParty Licensor
        {
            get { return comp.Licensor; }
        }

        public ILicenseParty Licensee
        {
            get { return comp.Licensee; }
        }

        public Restriction Restriction
        {
            get { return comp.Restriction; }
        }

        public string Operations
        {
            get { return ToOperationDisplayString(comp.Operations); }
        }

        /// <summary>
        /// Joins the operation groups with '/': groups A, B and C give "A/B/C", and a single group
        /// gives "A". When HasOperations is false, the no-restriction resource text is returned
        /// instead.
        /// </summary>
        private static string ToOperationDisplayString(Operations operations)
        {
            if (operations.HasOperations)
            {
                var i = 0;
                var sb = new StringBuilder();
                foreach (var op in operations.OperationGroups)
                {
                    // The counter puts a separator before every group except the first.
                    if (i > 0)
                    {
                        sb.Append("/");
                    }
                    sb.Append(op);
                    i++;
                }

                return sb.ToString();
            }
            
            return DSServerStrings.NoRestriction;
        }
    }
}
