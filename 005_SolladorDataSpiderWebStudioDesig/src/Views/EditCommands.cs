/*
 * Builds copy, cut, paste and delete commands over one item container and a replaceable clipboard,
 * and keeps their enabled flags in step with what the container allows. The four commands are
 * created once in the constructor. Each command's action calls the container or clipboard and then
 * Refresh, so the flags are recomputed after every edit. Reading a command property also
 * recomputes that command's flag, and IsEnabled acts as a master switch that turns all four off. A
 * cut is only completed by paste, which removes the items from the cut source.
 */
namespace Sollador.DataSpider.WebStudio.Designer.Views
{
    using Sollador.DataSpider.Framework.Util;

    public class EditCommands<TItem> : IEditCommands
    {
        #region Constructors and Destructors
        /// <summary>
        /// Each command starts enabled whatever the container allows; its real flag is set only
        /// once Refresh runs or its property is read. The actions read the clipboard through the
        /// field, so they see a later Clipboard assignment.
        /// </summary>
        public EditCommands(ICopyableItemContainer<TItem> container, IClipboard<ICopyableItemContainer<TItem>, TItem> clipboard)
        {
            this.container = container;
            this.clipboard = clipboard;
            copyCommand = new SimpleCommand
                              {
                                  ExecuteAction = param =>
                                                      {
                                                          this.clipboard.Copy(container.GetCopyableItems());
                                                          Refresh();
                                                      },
                                  IsEnabled = true
                              };
            cutCommand = new SimpleCommand
                             {
                                 ExecuteAction = param =>
                                                     {
                                                         this.clipboard.Cut(container, container.GetCopyableItems());
                                                         Refresh();
                                                     },
                                 IsEnabled = true
                             };
            pasteCommand = new SimpleCommand
                               {
                                   ExecuteAction = param =>
                                                       {
                                                           // The check is repeated at execution because the
                                                           // command's flag may be stale. The second argument
                                                           // tells the container whether the items came from a
                                                           // cut.
                                                           if (!container.CanPaste(this.clipboard.Items, this.clipboard.CutFrom != null))
                                                           {
                                                               return;
                                                           }
                                                           container.Paste(this.clipboard.Items);
                                                           // A non-null CutFrom marks a pending cut: the pasted
                                                           // items are deleted from their source and the
                                                           // clipboard is emptied, so one cut can be pasted
                                                           // only once.
                                                           if (this.clipboard.CutFrom != null)
                                                           {
                                                               this.clipboard.CutFrom.Delete(this.clipboard.Items);
                                                               Clipboard.Clear();
                                                           }
                                                           Refresh();
                                                       },
                                   IsEnabled = true
                               };
            deleteCommand = new SimpleCommand
                                {
                                    ExecuteAction = param =>
                                                        {
                                                            // If the selection shares any item with the
                                                            // clipboard, the clipboard is emptied before the
                                                            // delete, so it does not keep items removed from the
                                                            // container.
                                                            if (ClearClipboardRequired(Clipboard.Items, container.GetSelectedItems()))
                                                            {
                                                                Clipboard.Clear();
                                                            }
                                                            container.DeleteSelectedItems();
                                                            Refresh();
                                                        },
                                    IsEnabled = true
                                };
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Each command getter combines the master switch with the container's current answer
        /// before returning the shared command instance.
        /// </summary>
        public SimpleCommand CopyCommand
        {
            get
            {
                copyCommand.IsEnabled = enabled && container.CanCopy();
                return copyCommand;
            }
        }

        public SimpleCommand CutCommand
        {
            get
            {
                cutCommand.IsEnabled = enabled && container.CanCut();
                return cutCommand;
            }
        }

        public SimpleCommand PasteCommand
        {
            get
            {
                pasteCommand.IsEnabled = enabled && container.CanPaste(clipboard.Items, clipboard.CutFrom != null);
                return pasteCommand;
            }
        }

        public SimpleCommand DeleteCommand
        {
            get
            {
                deleteCommand.IsEnabled = enabled && container.CanDelete();
                return deleteCommand;
            }
        }

        /// <summary>
        /// Assigning a clipboard does not call Refresh, so the paste flag reflects the new
        /// clipboard only after the next Refresh or PasteCommand read.
        /// </summary>
        public IClipboard<ICopyableItemContainer<TItem>, TItem> Clipboard { get { return clipboard; } set { clipboard = value; } }
        #endregion

        #region Fields

        private readonly ICopyableItemContainer<TItem> container;

        private readonly SimpleCommand copyCommand;

        private readonly SimpleCommand cutCommand;

        private readonly SimpleCommand pasteCommand;

        private readonly SimpleCommand deleteCommand;

        private IClipboard<ICopyableItemContainer<TItem>, TItem> clipboard;
        #endregion
        /// <summary>
        /// The setter calls Refresh every time, even when the value does not change.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
                Refresh();
            }
        }

        private bool enabled = true;

        /// <summary>
        /// When disabled, all four flags are set to false without asking the container; when
        /// enabled, each flag mirrors the matching Can method.
        /// </summary>
        public void Refresh()
        {
            if (enabled)
            {
                copyCommand.IsEnabled = container.CanCopy();
                cutCommand.IsEnabled = container.CanCut();
                pasteCommand.IsEnabled = container.CanPaste(clipboard.Items, clipboard.CutFrom != null);
                deleteCommand.IsEnabled = container.CanDelete();
            }
            else
            {
                copyCommand.IsEnabled = cutCommand.IsEnabled = pasteCommand.IsEnabled = deleteCommand.IsEnabled = false;
            }
        }

        /// <summary>
        /// Returns true at the first clipboard item that equals any selected item, using the
        /// clipboard item's Equals. For clipboard [a, b] and selection [b, c], a matches nothing
        /// and b matches, so the result is true; an empty clipboard gives false.
        /// </summary>
        private bool ClearClipboardRequired(TItem[] clipboardItems, TItem[] selectedItems)
        {
            foreach (var clipboardItem in clipboardItems)
            {
                if (ArrayUtil.Contains(selectedItems, selectedItem => clipboardItem.Equals(selectedItem)))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
