/*
 * Wraps a ProjectVersionInfo for display in a list. Version, Modified and Modifier are passed
 * straight through. Comment and Labels are turned into single-line strings. Each getter reads the
 * wrapped instance on every access, so the values always show its current state.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views.Project
{
    using System;
    using Sollador.DataSpider.WebStudio.Models.Project;

    /// <summary>
    /// <seealso cref="ProjectVersionInfo"/>의 표시 정보 해상도.
    /// </summary>
    public class DisplayProjectVersionInfo
    {
        /// <summary>
        /// 버전 정보 인스턴스
        /// </summary>
        private readonly ProjectVersionInfo versionInfo;

        /// <summary>
        /// <seealso cref="DisplayProjectVersionInfo"/>의 새로운 인스턴스를 초기화합니다.
        /// </summary>
        /// <param name="versionInfo">초기 설정한 데이터</param>
        public DisplayProjectVersionInfo(ProjectVersionInfo versionInfo)
        {
            this.versionInfo = versionInfo;
        }


        public ProjectVersionInfo VersionInfo
        {
            get { return versionInfo; }
        }

        public string Version
        {
            get { return versionInfo.Version; }
        }

        public DateTime Modified
        {
            get { return versionInfo.Modified; }
        }

        public string Modifier
        {
            get { return versionInfo.Modifier; }
        }

        public string Comment
        {
            get
            {
                // Only the first line of a multi-line comment is shown, with "..." added to mark
                // the cut; for example "Fix\nDetails" becomes "Fix...".
                string text = versionInfo.Comment;
                if(text.Contains("\n"))
                {
                    return text.Split('\n')[0] + "...";
                }
                return text;
            }
        }

        public string Labels
        {
            get
            {
                // A null or empty label array shows as an empty string rather than failing on
                // index 0.
                if (versionInfo.Labels == null || versionInfo.Labels.Length == 0)
                {
                    return "";
                }

                // Labels are joined with "/" starting from the first one, so {"a","b","c"} gives
                // "a/b/c" and a single label appears alone.
                string label = versionInfo.Labels[0];
                for (int i = 1, n = versionInfo.Labels.Length; i < n; i++)
                {
                    if (i != 0)
                    {
                        label += "/";
                    }
                    label += versionInfo.Labels[i];
                }
                return label;
            }
        }
    }
}
