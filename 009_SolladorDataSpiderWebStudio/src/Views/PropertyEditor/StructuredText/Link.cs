/*
 * Pairs a non-null source and destination StructuredField and identifies the pair by the source
 * field's LinkId.
 */
using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    public class Link
    {
        private readonly StructuredField src;
        private readonly StructuredField dst;

        public Link(StructuredField src, StructuredField dst)
        {
            Assert.NotNull(src, "src");
            Assert.NotNull(dst, "dst");

            this.src = src;
            this.dst = dst;
        }

        public string LinkId
        {
            // Only the source field's identifier is used; the destination's LinkId is never
            // consulted.
            get { return src.LinkId; }
        }

        public StructuredField Src
        {
            get { return src; }
        }

        public StructuredField Dst
        {
            get { return dst; }
        }
    }
}
