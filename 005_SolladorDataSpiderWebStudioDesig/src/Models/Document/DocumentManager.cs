/*
 * Resolves help page paths through a single shared instance by posting getHelpPath commands to the
 * designer service. For script icons it falls back to HelpUtil.DesignerPath whenever there is no
 * component or no path in the reply. For message codes it calls back only when the server returns
 * a path.
 */
using System;

using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
using Sollador.DataSpider.WebStudio.Models;
using Sollador.DataSpider.WebStudio.Models.Communication;
using Sollador.DataSpider.WebStudio.Views.Util;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Document
{
  public class DocumentManager
  {
    /// <summary>
    /// Values sent as the type attribute, telling the server which kind of contentId the request
    /// carries.
    /// </summary>
    private static readonly string TypeScript = "script";
    private static readonly string TypeMessage = "message";
    private static readonly DocumentManager instance = new DocumentManager ();

    private DocumentManager ()
    {
    }

    public static DocumentManager Instance
    {
      get { return instance; }
    }
    
    public void GetScriptHelpPath (IconViewModel context, Action<string> callback)
    {
      // An absent icon, or a model that is not a component, is answered with the designer help
      // path at once, without a server call.
      if (context == null)
      {
        if (callback != null)
        {
          callback (HelpUtil.DesignerPath);
        }
        return;
      }

      ComponentModel component = context.RelatedModel as ComponentModel;
      if (component == null)
      {
        if (callback != null)
        {
          callback (HelpUtil.DesignerPath);
        }
        return;
      }

      Request request = this.CreateGetComponentHelpPathRequest (component);
      StudioContext.PostCommandAsync (
        "designerService",
        request,
        response =>
        {
          // Only the first result is read; a missing help parameter and a null path both end in
          // the designer help path.
          Param help = response.Results [0].GetParam ("help");
          string helpPath = help == null ? HelpUtil.DesignerPath : help ["path"];
          if (callback != null)
          {
            if (helpPath != null)
            {
              callback (helpPath);
            }
            else
            {
              callback (HelpUtil.DesignerPath);
            }
          }
        },
      true, true);
    }

    /// <summary>
    /// The help page of a server message, keyed by its message code. The callback gets a path
    /// only when the server knows one, so the caller keeps its own default otherwise.
    /// </summary>
    public void GetHelpPathFromMessageCode (StudioContext studioContext, string messageCode, Action<string> callback)
    {
      Request request = Request.CreateCommand ("getHelpPath").Param ("help").Attr ("type", TypeMessage).Attr ("contentId", messageCode).Request;
      studioContext.PostCommandAsync ("designerService", request, response =>
      {
        Param help = response.Results [0].GetParam ("help");
        if (help != null && help ["path"] != null)
        {
          callback (help ["path"]);
        }
      });
    }

    /// <summary>
    /// Sends type script with the component's help content id, just as the message request sends
    /// type message with the code.
    /// </summary>
    private Request CreateGetComponentHelpPathRequest (ComponentModel component)
    {
      return Request.CreateCommand ("getHelpPath").Param ("help").Attr ("type", TypeScript).Attr ("contentId", component.HelpContentId).Request;
    }
  }
}
