/*
 * Carries whether the mount-point config dialog requested a mount before it closed; the flag is
 * fixed when the object is built and exposed as IsUpdated.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Mount
{
    /// <summary>
    /// Close event arguments of the mount-point config dialog.
    /// </summary>
    public class MountPointConfigClosedEventArgs : EventArgs
    {
        #region Variables

        private readonly bool updated;

        #endregion

        #region Constructors & Destructor

        public MountPointConfigClosedEventArgs(bool updated)
        {
            this.updated = updated;
        }

        #endregion

        #region Public Properties

        public bool IsUpdated { get { return this.updated; } }

        #endregion
    }
}
