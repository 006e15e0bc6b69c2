/*
 * Carries the arguments for a script execution request, filled through the nested ArgsBuilder
 * because the constructor is private. The builder writes into one instance and Args returns that
 * same instance, so builder calls made after reading Args still change it. Unset strings stay null
 * and unset flags stay false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Services
{
  public class ScriptExecutionXmlArgs
  {
    private string projectName;
    private string scriptFullPath;
    private string executionType;
    private Boolean typeSwitchEnabled;
    private Boolean xmlLogEnabled;
    private string logLevel;

    private readonly List<String> inputVariablesList = new List<String> ();

    private ScriptExecutionXmlArgs ()
    {
    }

    public String ProjectName
    {
      get { return this.projectName; }
    }

    public String ScriptFullPath
    {
      get { return this.scriptFullPath; }
    }

    public String ExecutionType
    {
      get { return this.executionType; }
    }

    public Boolean IsTypeSwitchEnabled
    {
      get { return this.typeSwitchEnabled; }
    }

    public Boolean IsXmlLogEnabled
    {
      get { return this.xmlLogEnabled; }
    }

    public String LogLevel
    {
      get { return this.logLevel; }
    }

    /// <summary>
    /// Returns a new array each time, in the order InputVariable was called; duplicates are kept.
    /// </summary>
    public String[] InputVariables
    {
      get { return this.inputVariablesList.ToArray (); }
    }

    public static ArgsBuilder Create ()
    {
      return new ArgsBuilder ();
    }

    public class ArgsBuilder
    {
      /// <summary>
      /// The instance being built; every setter writes straight into its private fields, which the
      /// nested class can reach.
      /// </summary>
      private readonly ScriptExecutionXmlArgs args;

      public ArgsBuilder ()
      {
        this.args = new ScriptExecutionXmlArgs ();
      }

      public ArgsBuilder ProjectName (String projectName)
      {
        this.args.projectName = projectName;
        return this;
      }

      public ArgsBuilder ScriptFullPath (String scriptFullPath)
      {
        this.args.scriptFullPath = scriptFullPath;
        return this;
      }

      public ArgsBuilder ExecutionType (String executionType)
      {
        this.args.executionType = executionType;
        return this;
      }

      public ArgsBuilder TypeSwitchEnabled (Boolean typeSwitchEnabled)
      {
        this.args.typeSwitchEnabled = typeSwitchEnabled;
        return this;
      }

      public ArgsBuilder XmlLogEnabled (Boolean xmlLogEnabled)
      {
        this.args.xmlLogEnabled = xmlLogEnabled;
        return this;
      }

      public ArgsBuilder LogLevel (String logLevel)
      {
        this.args.logLevel = logLevel;
        return this;
      }

      public ArgsBuilder InputVariable (String var)
      {
        // Appends rather than replaces, so each call adds one more input variable.
        this.args.inputVariablesList.Add (var);
        return this;
      }

      /// <summary>
      /// Can be read at any point; nothing checks that required values were set.
      /// </summary>
      public ScriptExecutionXmlArgs Args
      {
        get { return this.args; }
      }
    }
  }
}
