/*
 * Keeps a local and a server script list in step. When either side selects a script, the other
 * side selects the script with the same name, or clears its selection when it has none. The two
 * ScriptInfoViewModel instances are created together and each gets one handler, so the mirroring
 * works in both directions.
 */
using System;
using System.ComponentModel;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Resources.Designer.Project;
using Sollador.DataSpider.WebStudio.Services;
using Sollador.DataSpider.WebStudio.Views;
using Sollador.DataSpider.WebStudio.Views.MyApps.Services;
using Sollador.DataSpider.WebStudio.Views.MyApps.Services.Property;

namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    public class DeployProjectPage_CompareViewModel : StudioBaseViewModel
    {
        private readonly ScriptInfoViewModel localScriptInfoViewModel;

        private readonly ScriptInfoViewModel serverScriptInfoViewModel;

        /// <summary>
        /// IPropertyChange 인터페이스 구현.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        
             public DeployProjectPage_CompareViewModel(StudioContext context)
            : base(context)
        {
            this.localScriptInfoViewModel  = new ScriptInfoViewModel(context);
            this.serverScriptInfoViewModel = new ScriptInfoViewModel(context);

            this.InitHandler();
        }

        public ScriptInfoViewModel LocalScriptInfoViewModel
        {
            get { return this.localScriptInfoViewModel; }
        }

        public ScriptInfoViewModel ServerScriptInfoViewModel
        {
            get { return this.serverScriptInfoViewModel; }
        }

        private void InitHandler()
        {
            this.AddSelectedScriptChangedHandler(this.localScriptInfoViewModel, this.serverScriptInfoViewModel);
            this.AddSelectedScriptChangedHandler(this.serverScriptInfoViewModel, this.localScriptInfoViewModel);
        }

        /// <summary>
        /// Links one direction only; InitHandler calls it twice with the arguments swapped. The
        /// handler is attached through the PropertyChanged event declared on StudioBaseViewModel.
        /// </summary>
        private void AddSelectedScriptChangedHandler(ScriptInfoViewModel source, ScriptInfoViewModel destination)
        {
            ((StudioBaseViewModel)source).PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "Selected")
                {
                    // A cleared source selection (Index -1) is not mirrored. If the other side
                    // reports a change after being set to -1, the reverse handler stops here
                    // instead of bouncing back.
                    if (source.Index != -1)
                    {
                        var selected = source.Selected;
                        var scripts = destination.Scripts;
                        var isMatch = false;
                        // Linear search by exact Name: with source on 'Orders' and destination
                        // scripts ['Users', 'Orders'], the loop stops at i = 1 and sets
                        // destination.Index to 1.
                        for (var i = 0; i < scripts.Length; i++)
                        {
                            if (scripts[i].Name == selected.Name)
                            {
                                isMatch = true;

                                // The destination is already on the match, so its index is not
                                // assigned again.
                                if (destination.Index == i)
                                {
                                    break;
                                }

                                destination.Index = i;
                                break;
                            }
                        }

                        if (isMatch == false)
                        {
                            destination.Index = -1;
                        }
                    }
                }
            };
        }
    /// <summary>
    /// PropertyChanged 이벤트 핸들러를 호출.
    /// </summary>
    /// <param name="propertyName">속성 이름.</param>
    private void NotifyPropertyChanged(string propertyName)
    {
        // The event starts with an empty delegate, so this call needs no null check.
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    }
}
