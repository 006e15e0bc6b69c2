/*
 * Holds the success or failure of an operation: the parameterless constructor means success, the
 * exception constructor means failure, and neither value can change afterwards.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Script
{
    public class ScriptDeserializeResult
    {
        private bool hasError;
        private Exception exception;

        /// <summary>
        /// Exception stays null in this case.
        /// </summary>
        public ScriptDeserializeResult()
        {
            hasError = false;
        }

        /// <summary>
        /// HasError becomes true even if the exception passed is null, so callers should test
        /// HasError rather than Exception.
        /// </summary>
        public ScriptDeserializeResult(Exception exception)
        {
            this.exception = exception;
            hasError = true;
        }

        public bool HasError
        {
            get { return hasError; }
        }

        public Exception Exception
        {
            get { return exception; }
        }
    }
}
