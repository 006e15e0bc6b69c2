/*
 * Describes one input connector of a logic icon: its fixed index, its handler type and the icon it
 * belongs to. InputSource and OutputTarget are read through that icon, so a null icon fails only
 * when they are read. Link is the one value that can change after construction.
 */
using Sollador.DataSpider.WebStudio.Mapper.Models;
using Sollador.DataSpider.WebStudio.Mapper.Views.Editor;

namespace Sollador.DataSpider.WebStudio.Mapper.Views.CustomLogic
{
    public class InputConnectorViewModel
    {
        private readonly int index;
        private readonly HandlerType handlerType;
        private readonly LogicIconViewModel logic;
        private MappingLinkViewModel link;

        public InputConnectorViewModel(LogicIconViewModel logic, HandlerType handlerType, int index)
        {
            this.logic = logic;
            this.handlerType = handlerType;
            this.index = index;
        }

        public int Index
        {
            get { return index; }
        }

        public InputSource InputSource
        {
            get { return logic.InputSource; }
        }

        public OutputTarget OutputTarget
        {
            get { return logic.OutputTarget; }
        }

        public LogicIconViewModel Logic
        {
            get { return logic; }
        }

        public MappingLinkViewModel Link
        {
            get { return link; }
            set { link = value; }
        }

        public string TypeChar
        {
            get
            {
                // Loop and LoopBase both give L, Condition gives C, and every other handler type
                // gives an empty string.
                switch (handlerType)
                {
                    case HandlerType.Loop:
                    case HandlerType.LoopBase:
                        return "L";
                    case HandlerType.Condition:
                        return "C";
                    default:
                        return "";
                }
            }
        }
    }
}
