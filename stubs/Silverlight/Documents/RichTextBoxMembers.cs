// Stands in for the Silverlight runtime: RichTextBox.Blocks and ContentEnd, which WPF keeps in RichTextBox.Document.
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;

namespace System.Windows.Documents
{
    /// <summary>A RichTextBox's blocks (WPF's BlockCollection) with the index access Silverlight gives.</summary>
    public sealed class RichTextBoxBlocks
    {
        private readonly BlockCollection blocks;

        internal RichTextBoxBlocks(BlockCollection blocks)
        {
            this.blocks = blocks;
        }

        public int Count
        {
            get { return blocks.Count; }
        }

        public Block this[int index]
        {
            get { return blocks.ElementAt(index); }
            set
            {
                Block old = blocks.ElementAt(index);
                blocks.InsertBefore(old, value);
                blocks.Remove(old);
            }
        }

        public void Add(Block item)
        {
            blocks.Add(item);
        }

        public void Clear()
        {
            blocks.Clear();
        }

        public void RemoveAt(int index)
        {
            blocks.Remove(blocks.ElementAt(index));
        }
    }
}

public static class SilverlightRichTextBoxMembers
{
    extension(RichTextBox richTextBox)
    {
        /// <summary>The blocks of the box's document, with the list access the callers use.</summary>
        public RichTextBoxBlocks Blocks
        {
            get { return new RichTextBoxBlocks(richTextBox.Document.Blocks); }
        }

        /// <summary>The end of the box's content.</summary>
        public TextPointer ContentEnd
        {
            get { return richTextBox.Document.ContentEnd; }
        }
    }
}
