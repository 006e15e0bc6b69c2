namespace Sollador.DataSpider.WebStudio.Models.Communication
{
    /// <summary>
    /// A delegate performing translation of server error messages and Studio client exceptions.
    /// </summary>
    /// <param name="message">The exception message.</param>
    /// <param name="javaClassName">The Java class name.</param>
    /// <param name="serverStackTrace">The server stack trace.</param>
    /// <returns>A translated error message.</returns>
    public delegate string ExceptionMessageTranslator(string message, string javaClassName, string serverStackTrace);

    /// <summary>
    /// A delegate to be executed when a response is received in HttpSender.
    /// </summary>
    /// <param name="response">The generated Response object.</param>
    public delegate void ResponseReceiveHandler(Response response);

}
