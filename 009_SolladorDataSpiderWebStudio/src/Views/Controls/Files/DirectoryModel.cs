/*
 * Wraps one Directory as a node of a directory tree and exposes its name, path, icon and UI state
 * flags, raising PropertyChanged when a flag or the name changes. Renaming writes the new name
 * into the wrapped directory and raises NameChanged with the old and new names, so that a listener
 * can carry out the real rename. Expanding a node also expands every ancestor, and it raises
 * Expanded or Collapsed. Search and ContainsChild only look at children already loaded into the
 * Children collection, and HasDuplicatedSibling checks a proposed name against the other children
 * of the parent.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using Sollador.DataSpider.Framework.Util;
using Sollador.DataSpider.WebStudio.Models.FileSystem;
using Sollador.DataSpider.WebStudio.Resources.Controls;

using static Sollador.DataSpider.WebStudio.Views.Studio;

namespace Sollador.DataSpider.WebStudio.Views.Controls.Files
{
    public class DirectoryModel : IEntry, INotifyPropertyChanged
    {

        /// <summary>
        /// The Name setter writes straight into this object.
        /// </summary>
        private readonly Directory directory;
        private readonly DirectoryModel parent;
        /// <summary>
        /// Created empty and never replaced, so bindings to Children stay valid while other code
        /// clears and refills it.
        /// </summary>
        private readonly ObservableCollection<DirectoryModel> children;

        private bool expanded;
        private bool selected;
        private bool editing;
        /// <summary>
        /// Changing this raises no notification. DirectoryTreeViewModel reads it to decide whether
        /// a node's children still need listing.
        /// </summary>
        private bool scanned;

        /// <summary>
        /// Each event starts with an empty delegate, so raising one needs no null check even with
        /// no subscribers.
        /// </summary>
        public event ValueChangedEventHandler<String> NameChanged = delegate { };
        public event EventHandler<EventArgs> Expanded = delegate { };
        public event EventHandler<EventArgs> Collapsed = delegate { };

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public DirectoryModel(Directory directory, DirectoryModel parent)
        {
            this.directory = directory;
            this.parent = parent;
            children = new ObservableCollection<DirectoryModel>();
        }

        public String Name
        {
            get { return this.directory.Name; }
            set
            {
                // Setting the same name again raises nothing, so no rename is triggered.
                if (value != this.directory.Name)
                {
                    String oldName = this.directory.Name;
                    this.directory.Name = value;
                    // NameChanged is raised before PropertyChanged, and it carries the old name
                    // that listeners need to build the old path.
                    NotifyNameChanged(oldName, value);
                    NotifyPropertyChanged("Name");
                }
            }
        }

        public String ImageUri
        {
            get { return directory.ImageUri; }
        }

        public String Path
        {
            get { return directory.EntryInfo.Path; }
        }

        public DirectoryModel Parent
        {
            get { return this.parent; }
        }

        public ObservableCollection<DirectoryModel> Children
        {
            get { return this.children; }
        }

        public Boolean IsExpanded
        {
            get { return this.expanded; }
            set
            {
                if (value != this.expanded)
                {
                    this.expanded = value;
                    NotifyPropertyChanged("IsExpanded");

                    if (this.expanded)
                    {
                        NotifyExpanded();
                    }
                    else
                    {
                        NotifyCollapsed();
                    }
                }

                // This runs even when the value did not change, and it climbs one level per call.
                // Setting IsExpanded to true on /a/b/c sets /a/b, then /a, then the root, and
                // stops at the node whose parent is null. Ancestors that are already expanded
                // raise no events but still pass the call upward. Collapsing never touches the
                // parent.
                if (this.expanded && this.parent != null)
                {
                    this.parent.IsExpanded = true;
                }
            }
        }

        public Boolean IsSelected
        {
            get { return this.selected; }
            set
            {
                if (value != this.selected)
                {
                    this.selected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }

        public Boolean IsEditing
        {
            get { return this.editing; }
            set
            {
                if (value != this.editing)
                {
                    this.editing = value;
                    NotifyPropertyChanged("IsEditing");
                }
            }
        }

        public Boolean IsScanned
        {
            get { return this.scanned; }
            set { this.scanned = value; }
        }

        public Boolean IsDirectory
        {
            get { return true; }
        }

        public Boolean IsReadable
        {
            // Checked against the logged-in user on every read; the result is not cached.
            get { return FilePermission.CanRead(StudioContext.LoginUser, this.directory); }
        }

        public Boolean IsRoot
        {
            get { return EntryUtil.IsRootDirectory(directory); }
        }

        public Boolean IsDrive
        {
            get { return EntryUtil.IsDrive(directory); }
        }

        public DirectoryModel Search(String path)
        {
            // Matches the node's path with or without one trailing FilePath.Separator.
            if (path == this.Path || path == this.Path + FilePath.Separator)
            {
                return this;
            }

            // Depth-first and pre-order over loaded children only; the first match wins, and null
            // means the path is not in the loaded part of the tree.
            foreach (var child in this.Children)
            {
                DirectoryModel result = child.Search(path);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Exact match against direct children only, with no trailing-separator tolerance.
        /// </summary>
        public Boolean ContainsChild(String path)
        {
            foreach (var child in this.Children)
            {
                if (child.Path == path)
                {
                    return true;
                }
            }
            return false;
        }

        public ValidationResult HasDuplicatedSibling(String name)
        {
            // A node without a parent, such as the root, always passes.
            if (this.parent != null)
            {
                foreach (var sibling in this.parent.Children)
                {
                    // The reference comparison leaves out this node itself, so keeping its current
                    // name does not count as a duplicate.
                    if (sibling != this && sibling.Name == name)
                    {
                        return new ValidationResult(ControlsStrings.DuplicateNameErrorMessage);
                    }
                }
            }
            return ValidationResult.Success;
        }

        private void NotifyNameChanged(String oldName, String newName)
        {
            this.NameChanged(this, new ValueChangedEventArgs<String>(oldName, newName));
        }

        private void NotifyExpanded()
        {
            this.Expanded(this, EventArgs.Empty);
        }

        private void NotifyCollapsed()
        {
            this.Collapsed(this, EventArgs.Empty);
        }

        private void NotifyPropertyChanged(String propertyName)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
