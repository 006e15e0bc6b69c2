/*
 * Loads the names of the tools shown on the control panel from the server's webStudioConfigManager
 * service when constructed. The constructor only starts the request. ControlPanelToolNames stays
 * null until the response handler fills it, so the optional callback is the signal that the names
 * are ready.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Services;

namespace Sollador.DataSpider.WebStudio.Models.Config {
    public class WebStudioConfigService : BaseService, IWebStudioConfigService {
        private string[] controlPanelToolNames;

        public WebStudioConfigService(StudioContext studioContext, Action callback) : base(studioContext) {
            // Control Panel 에 표시될 툴 정보를 서버로 부터 로딩합니다.
            StudioContext.PostCommandAsync("webStudioConfigManager",
                Request.CreateCommand("getConfig").Request,
                response => {
                    // Reads the first result only; its webStudioConfig parameter holds the
                    // controlPanelTools group.
                    Param webStudioConfigParam = response.Results[0].GetParam("webStudioConfig");
                    
                    var list = new List<string>();
                    Param controlPanelToolsParam = webStudioConfigParam.GetParam("controlPanelTools");
                    // Names are collected in the order the controlPanelTool entries appear; an
                    // empty group yields an empty array, not null.
                    foreach (Param controlPanelToolParam in controlPanelToolsParam.GetParams("controlPanelTool")) {
                        list.Add(controlPanelToolParam["name"]);
                    }
                    
                    // The field is assigned in one step after the list is complete, so it goes
                    // straight from null to the full set of names.
                    controlPanelToolNames = list.ToArray();
                    
                    // 끝났다고 통보합니다.
                    if (callback != null) {
                        callback();
                    }
                }
            );
        }
        
        public string[] ControlPanelToolNames {
            get { return controlPanelToolNames; }
        }
    }
}
