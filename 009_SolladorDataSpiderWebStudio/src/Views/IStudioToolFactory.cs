/*
 * Creates a StudioTool asynchronously and hands it to the callback.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Views
{

    public interface IStudioToolFactory
    {
        void CreateStudioTool(Action<StudioTool> callback);
    }
}
