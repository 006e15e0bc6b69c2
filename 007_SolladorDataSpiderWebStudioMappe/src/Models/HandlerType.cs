/*
 * Declares the two ends of a mapping link. An OutputTarget holds input links addressed by an
 * integer index, and an InputSource holds a collection of output links. Each end exposes an ID and
 * the HandlerType values it carries, and raises LinkEventHandler events when a link is added or
 * removed. HandlerType names the kinds of data a handler deals with, from None (0) through All.
 */
using System;
using System.Collections.Generic;
using Sollador.DataSpider.Framework.DataObjects;
using Sollador.DataSpider.WebStudio.Designer.Models;
using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Sollador.DataSpider.WebStudio.Mapper.Models.Schema;
using Sollador.DataSpider.WebStudio.Mapper.Views.Schema;

namespace Sollador.DataSpider.WebStudio.Mapper.Models {

    /// <summary>
    /// InputHander, OutputHandler의 DataType에 따라 타입 정의
    /// </summary>
    public enum HandlerType {
        /// <summary>
        /// None is explicitly 0, so it is the value of any HandlerType field that was never
        /// assigned.
        /// </summary>
        None = 0,
        Loop,
        LoopBase,
        Key,
        Condition,
        Number,
        String,
        Date,
        Boolean,
        Node,
        Null,
        All
    }

    /// <summary>
    /// <code>OutputTarget</code>의 InputHandler.DataType으로 사용된다.
    /// </summary>
    public interface OutputTarget {
        int InputLinkCount { get; }
        string ID { get; }
        /// <summary>
        /// A target exposes an array of HandlerType values, while an InputSource exposes a single
        /// OutputType.
        /// </summary>
        HandlerType[] InputTypes { get; }

        LinkModel GetInputLink(int index);

        void SetInputLink(int index, LinkModel link);

        void RemoveInputLink(int index);

        int NextConnectableIndex(InputSource input);

        /// <summary>
        /// Besides the boolean answer for the given index and source, the out parameter returns a
        /// text message to the caller.
        /// </summary>
        bool CanSetInputLink(int index, InputSource input, out string message);

        event LinkEventHandler InputLinkAdded;
        event LinkEventHandler InputLinkRemoved;
    }

    /// <summary>
    /// <code>InputSource</code>는 <code>OutputHandler</code>의 <code>DataType</code>으로 사용된다.
    /// </summary>
    public interface InputSource {
        IEnumerable<LinkModel> OutputLinks { get; }
        int OutputLinkCount { get; }
        string ID { get; }
        HandlerType OutputType { get; }
        bool IsLoopConnectable { get; }

        void AddOutputLink(LinkModel link);

        void RemoveOutputLink(int index);

        void RemoveOutputLink(LinkModel link);

        event LinkEventHandler OutputLinkAdded;
        event LinkEventHandler OutputLinkRemoved;
    }

    /// <summary>
    /// Shared by the add and remove events of both OutputTarget and InputSource.
    /// </summary>
    public delegate void LinkEventHandler(object sender, LinkEventArgs args);
}
