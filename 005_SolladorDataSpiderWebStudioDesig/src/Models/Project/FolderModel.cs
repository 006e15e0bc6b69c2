/*
 * Holds a project folder as data fields for its slash-separated path and its timestamps. Setting a
 * new path renames the folder's direct scripts and subfolders, and each subfolder's own setter
 * repeats that one level down, so a rename moves the whole subtree. The folder also carries an
 * error flag with a change event, and passes the UpdatePspDataFlow switch down to its children.
 */
using System;

using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Project
{
  public class FolderModel : DataModel, NamedObject
  {
    public const string KeyPath = "Path";
    public const string KeyCreated = "Created";
    public const string KeyLastUpdated = "LastUpdated";

    private ProjectModel project;
    /// <summary>
    /// Starts with an empty handler so it can be raised without a null check.
    /// </summary>
    public event EventHandler<EventArgs<bool>> HasErrorChanged = (sender, e) => { };
    private bool hasError;

    public FolderModel ()
    {
    }

    public FolderModel (string id) : base (id)
    {
    }

    protected override void Initialize ()
    {
      base.AddField (new StringField (KeyPath, ""));
      base.AddField (new DateTimeField (KeyCreated, 0));
      base.AddField (new DateTimeField (KeyLastUpdated, 0));
    }

    public string Name
    {
      // The last segment of the path; for example, Path "a/b" gives "b", and a path with no slash
      // is returned whole.
      get { return ArrayUtil.LastOf (this.Path.Split ('/')); }
    }

    public string Path
    {
      get { return (string) base.Fields [KeyPath].Value; }
      set
      {
        string oldValue = Path;
        string folderPath = value;
        this.Fields [KeyPath].Value = value;

        // The first assignment, from the empty default, moves nothing; a rename needs Project to
        // be set.
        if (!String.IsNullOrEmpty (oldValue) && oldValue != value)
        {
          string base_path = oldValue + "/";

          // 폴더에 속한 스크립트의 경로를 재설정
          foreach (ScriptModel script in this.Project.Scripts)
          {
            var scriptPath = script.Name;
            if (scriptPath.StartsWith (base_path))
            {
              var relativePath = scriptPath.Substring (base_path.Length);
              // Only direct children are rewritten. Renaming "a/b" to "a/c" turns script "a/b/s"
              // into "a/c/s". Script "a/b/d/s" is skipped here and is moved when folder "a/b/d"
              // becomes "a/c/d" and its setter runs.
              if (!relativePath.Contains ("/"))
              {
                // The modified flag is restored so that a rename alone does not mark the child as
                // changed.
                var oldModified = script.IsModified;
                script.Name = folderPath + "/" + relativePath;
                script.IsModified = oldModified;
              }
            }
          }

          // 폴더에 속한 폴더의 경로를 재설정
          foreach (FolderModel nested in this.Project.Folders)
          {
            var nestedPath = nested.Path;
            if (nestedPath.StartsWith (base_path))
            {
              var relativePath = nestedPath.Substring (base_path.Length);
              if (!relativePath.Contains ("/"))
              {
                var oldModified = nested.IsModified;
                nested.Path = folderPath + "/" + relativePath;
                nested.IsModified = oldModified;
              }
            }
          }
        }
      }
    }

    public DateTime Created
    {
      get { return (DateTime) this.Fields [KeyCreated].Value; }
      set { this.Fields [KeyCreated].Value = value; }
    }

    public DateTime LastUpdated
    {
      get { return (DateTime) this.Fields [KeyLastUpdated].Value; }
      set { this.Fields [KeyLastUpdated].Value = value; }
    }

    public ProjectModel Project
    {
      get { return this.project; }
      set { this.project = value; }
    }

    public bool HasError
    {
      get { return this.hasError; }
      // Raises HasErrorChanged on each set, even when the value is unchanged.
      set
      {
        this.hasError = value;
        this.HasErrorChanged (this, new EventArgs<bool> (value));
      }
    }

    public void UpdatePspDataFlow (bool enabled)
    {
      foreach (var model in ProjectModelUtil.GetChildren (this.Project, this))
      {
        if (model is ScriptModel)
        {
          ((ScriptModel) model).ScriptContent.UpdatePspDataFlow (enabled);
        }
        else if (model is FolderModel)
        {
          ((FolderModel) model).UpdatePspDataFlow (enabled);
        }
      }
    }
  }
}
