/*
 * Carries whether the mount-point change dialog applied an update before it closed; the flag is
 * fixed when the object is built and read back through IsUpdated.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Views.ControlPanel.Tools.Mount
{
    /// <summary>
    /// Close event arguments of the mount-point change dialog.
    /// </summary>
    public class MountPointChangeClosedEventArgs : EventArgs
    {
        #region Variables

        private readonly bool updated;

        #endregion

        #region Constructors & Destructor

        public MountPointChangeClosedEventArgs(bool updated)
        {
            this.updated = updated;
        }

        #endregion

        #region Public Properties

        public bool IsUpdated { get { return this.updated; } }

        #endregion
    }
}
