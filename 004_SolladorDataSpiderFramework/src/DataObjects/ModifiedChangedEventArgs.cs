/*
 * Carries a single flag telling whether a model is now modified, passed with ModifiedChanged
 * events.
 */
using System;

namespace Sollador.DataSpider.Framework.DataObjects
{
    public class ModifiedChangedEventArgs : EventArgs
    {
        public ModifiedChangedEventArgs(bool isModified)
        {
            this.isModified = isModified;
        }

        public bool IsModified
        {
            get { return this.isModified; }
        }

        private bool isModified;
    }
}
