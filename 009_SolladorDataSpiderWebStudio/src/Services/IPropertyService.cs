/*
 * Parses an encoded Java properties string within a StudioContext and passes the key-value pairs
 * to the callback as a dictionary.
 */
using System;
using System.Collections.Generic;

using Sollador.DataSpider.WebStudio.Models.Properties;
using Sollador.DataSpider.Framework.Services;
using Sollador.DataSpider.WebStudio.Models;

namespace Sollador.DataSpider.WebStudio.Services
{
    public interface IPropertyService : IService
    {
        void ParseJavaPropertiesAsync(StudioContext context, string encodedString, Action<IDictionary<string, string>> callback);
    }
}
