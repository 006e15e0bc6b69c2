namespace Sollador.DataSpider.WebStudio.Designer.Views.Memo
{
    using System;
    using Sollador.DataSpider.WebStudio.Designer.Views.Editor;

    /// <summary>
    /// LinkedEvent
    /// </summary>
    public class LinkedEventArgs : EventArgs
    {
        /// <summary>
        /// The icon the memo window was dropped on. ExpandedMemo only raises Linked for icons whose
        /// view model is not a memo.
        /// </summary>
        private readonly ImageIcon linkTo;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="linkTo">Dragged Memo Icon</param>
        public LinkedEventArgs(ImageIcon linkTo)
        {
            this.linkTo = linkTo;
        }

        /// <summary>
        /// Gets Linked Icon
        /// </summary>
        public ImageIcon LinkTo
        {
            get
            {
                return this.linkTo;
            }
        }
    }
}
