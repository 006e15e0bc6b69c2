/*
 * Formats project metadata as "Name - Owner" display text and appends a localized shared label for
 * shared projects. The conversion works in one direction only; ConvertBack throws.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Sollador.DataSpider.WebStudio.Resources.MyApps.Projects;
using Sollador.DataSpider.WebStudio.Models.Project;

namespace Sollador.DataSpider.WebStudio.Views.MyApps.Projects.Upload
{
    public class ProjectMetaDataConverter : IValueConverter
    {
        /// <summary>
        /// Built once from the localized label, giving text like " (Shared)" when the label is
        /// "Shared".
        /// </summary>
        static readonly string Shared = string.Format(" ({0})", MyProjectsStrings.SharedLabel);
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A direct cast, so any value that is not ProjectMetaData throws.
            ProjectMetaData meta = (ProjectMetaData)value;
            string name = string.Format("{0} - {1}", meta.Name, meta.Owner);
            // A project counts as shared if it is flagged so or its repository path is under
            // /share/projects. For example, Name "Sales" and Owner "admin" become "Sales - admin
            // (label)".
            if (meta.IsShared || meta.RepositoryPath.StartsWith("/share/projects"))
            {
                name += Shared;
            }

            return name;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
