/*
 * Defines a terminal script component that turns off naming, the property configurator and
 * comments, and reports a fixed tooltip and help identifier; all other state comes from the
 * TerminalComponentModel base.
 */
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Assertion;



namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class ContinueComponentModel : TerminalComponentModel
    {
          public ContinueComponentModel(DesignerContext context, ScriptContent script, string id)
            : base(context, script, id)
        {

        }

          public override bool SupportsName
          {
              get { return false; }
          }

          public override bool SupportsPropertyConfigurator
          {
              get
              {
                  return false;
              }
          }

          public override bool SupportsComment
          {
              get
              {
                  return false;
              }
          }

          /// <summary>
          /// The getter always returns the fixed text. A value given to the setter is handed to the
          /// base, but this property never reads it back.
          /// </summary>
          public override string Tooltip
          {
              get
              {
                  return "continue";
              }
              set
              {
                  base.Tooltip = value;
              }
          }

          public override string HelpContentId
          {
              get
              {
                  return "adapter.basic.continue";
              }
          }


    }
}
