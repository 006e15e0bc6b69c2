/*
 * Builds destination paths for new, copied and moved entries by joining a directory path,
 * FilePath.Separator and a file name. Name choice relies on NamingManager: the loops treat a
 * candidate as free only when NewName returns it unchanged. CreateCopiedFilePaths grows a local
 * name list, so names chosen earlier in a batch also count as taken.
 */
using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Resources.Controls;
using System;
using System.Collections.Generic;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Files
{
  public static class PathUtil
  {
    public static string CreateNewDirectoryPath(string[] existingNames, string destDirPath)
    {
      NamingManager namingManager = new NamingManager(existingNames);
      // Directory names are resolved entirely by NamingManager, with no extension handling.
      return destDirPath + FilePath.Separator + namingManager.NewName(ControlsStrings.NewDirectoryDefaultName);
    }

    public static string CreateNewFilePath(string[] existingNames, string extension, string destDirPath)
    {
      string fileName = CreateNewFileName(existingNames, ControlsStrings.NewFileDefaultName, extension);
      return destDirPath + FilePath.Separator + fileName;
    }

    private static string CreateNewFileName(string[] existingNames, string baseName, string extension)
    {
      NamingManager namingManager = new NamingManager(existingNames);
      string generatedName = baseName + "." + extension;
      int renameCount = 0;
      // Example with base "B" and extension "txt": "B.txt" is tried first, then "B(1).txt",
      // "B(2).txt", and so on until NewName returns the candidate unchanged.
      while (generatedName != namingManager.NewName(generatedName))
      {
        generatedName = baseName + "(" + (++renameCount) + ")." + extension;

        // When the counter reaches int.MaxValue, its suffix is folded into the base name and
        // counting restarts, so ++renameCount never overflows.
        if (renameCount == int.MaxValue)
        {
          baseName = baseName + "(" + renameCount + ")";
          renameCount = 0;
        }
      }
      return generatedName;
    }

    public static string[] CreateCopiedFilePaths(IEntry[] srcFiles, string[] existingNames, string destDirPath)
    {
      List<string> copiedFilePaths = new List<string>();
      // Copy of existingNames that gains each chosen name. Two sources both named "a" therefore
      // get "a" and then a prefixed copy name, never the same path.
      List<string> existingNamesBuf = new List<string>(existingNames);
      string copiedFileName;
      foreach (IEntry source in srcFiles)
      {
        
      copiedFileName = null;

        // A source name that is not taken yet is kept as is.
        if (existingNamesBuf.Contains(source.Name))
        {
          copiedFileName = CreateCopiedFileName(existingNamesBuf.ToArray(), source.Name);
        }
        else
        {
          copiedFileName = source.Name;
        }

        
        existingNamesBuf.Add(copiedFileName);
        copiedFilePaths.Add(destDirPath + FilePath.Separator + copiedFileName);

      }
      return copiedFilePaths.ToArray();
    }

    private static string CreateCopiedFileName(string[] existingNames, string baseName) 
    {
      NamingManager namingManager = new NamingManager(existingNames);
      string copiedPrefix = ControlsStrings.CopiedFilePrefix;
      string generatedName = copiedPrefix + "_" + baseName;
      int renameCount = 0;
      // Candidates run "P_name", "P(1)_name", "P(2)_name", where P is the copied-file prefix.
      while (generatedName != namingManager.NewName(generatedName))
      {
        generatedName = copiedPrefix + "(" + (++renameCount) + ")_" + baseName;

        if (renameCount == int.MaxValue)
        {
          copiedPrefix = copiedPrefix + "(" + renameCount + ")";
          renameCount = 0;
        }
      }
      return generatedName;
    
    }

    /// <summary>
    /// Does no collision check; the caller must make sure fileName is free in destDirPath.
    /// </summary>
    public static string CreateMovedFilePath(string fileName, string destDirPath)
    {
      return destDirPath + FilePath.Separator + fileName;
    }
  }
}
