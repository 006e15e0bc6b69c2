/*
 * View model for a link drawn between two editor items. It keeps the default normal stroke. Its
 * dash pattern is 5,2 when either end of the link is of a loop handler type. Otherwise the dash
 * collection stays empty and the line is drawn solid.
 */
using System.Windows.Media;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Views.Editor;
using Sollador.DataSpider.WebStudio.Mapper.Models;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.Editor
{
    public class MappingLinkViewModel : LinkViewModel
    {
        private readonly Brush stroke;
        private readonly DoubleCollection strokeDashArray;

        /// <summary>
        /// Checks the source's output type and the target's input type at ConnectorIndex, so
        /// ConnectorIndex must be a valid index into InputTypes.
        /// </summary>
        public MappingLinkViewModel(LinkModel linkModel, IEditorItem linkFrom, IEditorItem linkTo)
            : base(linkModel, linkFrom, linkTo)
        {
            stroke = Link.DefaultNormalStroke;
            strokeDashArray = new DoubleCollection();
            if (linkModel.InputSource.OutputType == HandlerType.Loop || linkModel.InputSource.OutputType == HandlerType.LoopBase
                || linkModel.OutputTarget.InputTypes[linkModel.ConnectorIndex] == HandlerType.Loop
                || linkModel.OutputTarget.InputTypes[linkModel.ConnectorIndex] == HandlerType.LoopBase)
            {
                // Draws 5 units on and 2 units off. WPF measures these in multiples of the stroke
                // thickness.
                strokeDashArray.Add(5);
                strokeDashArray.Add(2);
            }
        }

        /// <summary>
        /// Returns the brush captured in the constructor, not a value computed on each read.
        /// </summary>
        public override Brush NormalStroke
        {
            get
            {
                return stroke;
            }
        }

        public DoubleCollection StrokeDashArray
        {
            get { return strokeDashArray; }
        }

        /// <summary>
        /// Reads the flag from the related model cast to LinkModel, independently of whether the
        /// dash pattern was applied.
        /// </summary>
        public bool IsLoopLink
        {
            get { return ((LinkModel)RelatedModel).IsLoopLink; }
        }
    }
}
