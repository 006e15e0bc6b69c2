/*
 * A custom exception type that adds no members of its own and passes its message and cause on to
 * Exception.
 */
namespace Sollador.DataSpider.WebStudio.Mapper.Models
{
    using System;

    public class MappingException : Exception
    {
        public MappingException()
        {
        }

        public MappingException(string mesg) : base(mesg)
        {
        }

        /// <summary>
        /// Keeps the caught error available as InnerException when wrapping it.
        /// </summary>
        public MappingException(string mesg, Exception innerException) : base(mesg, innerException)
        {
        }
    }
}
