/*
 * Presents a group or record as a summary row: its name, its node, whether it may be skipped, how
 * often it repeats, and a type label. The name is fixed when the summary is built, while every
 * other value is read live from the wrapped node.
 */
using System;

using Sollador.DataSpider.Framework.Assertion;

namespace Sollador.DataSpider.WebStudio.Views.PropertyEditor.StructuredText
{
    public class RepeatableSummary : INodeSummary
    {
        readonly string name;
        readonly IRepeatableNode repeatable;

        public RepeatableSummary(string name, IRepeatableNode repeatable)
        {
            Assert.NotNullNorBlank(name, "Name");
            Assert.NotNull(repeatable, "IRepeatableNode");

            this.name = name;
            this.repeatable = repeatable;
        }

        public string Name
        {
            get { return name; }
        }

        public ITreeNode Node
        {
            get { return repeatable; }
        }

        /// <summary>
        /// A node that is not required may be skipped.
        /// </summary>
        public bool IsSkippable
        {
            get { return !repeatable.IsRequired; }
        }

        /// <summary>
        /// Unlimited nodes show the localized unlimited text; otherwise the count is shown as a
        /// plain number, e.g. 3 as "3".
        /// </summary>
        public string Occurrence
        {
            get
            {
                return (repeatable.IsUnlimited ? Resources.PropertyEditor.StructuredText.StructuredTextStrings.UnlimitedDisplay : repeatable.Occurrence.ToString());
            }
        }

        /// <summary>
        /// The label depends on the runtime type, group or record; any other IRepeatableNode
        /// implementation throws InvalidOperationException.
        /// </summary>
        public string TypeName
        {
            get
            {
                if (repeatable is StructuredGroup)
                {
                    return Resources.PropertyEditor.StructuredText.StructuredTextStrings.GroupDisplay;
                }
                if (repeatable is StructuredRecord)
                {
                    return Resources.PropertyEditor.StructuredText.StructuredTextStrings.RecordDisplay;
                }

                throw new InvalidOperationException(string.Format("Unknown IRepeatableNode instance: {0}", repeatable.GetType().FullName));
            }
        }
    }
}
