/*
 * Holds a web container's port, SSL flag, SSL port, key store password and password check message,
 * readable only through getters and filled only by the nested builder.
 */
namespace Sollador.DataSpider.WebStudio.Models.Server
{

    public class WebContainerConfig
    {

        public class WebContainerConfigBuilder
        {

            /// <summary>
            /// The builder mutates this single instance, and Config returns that same object, so
            /// setter calls made after reading Config change a configuration already handed out.
            /// </summary>
            private readonly WebContainerConfig config;

            public WebContainerConfigBuilder()
            {
                config = new WebContainerConfig();
            }


            public WebContainerConfigBuilder Port(int port)
            {
                config.port = port;
                return this;
            }

            public WebContainerConfigBuilder IsSslEnabled(bool isSslEnabled)
            {
                config.isSslEnabled = isSslEnabled;
                return this;
            }

            public WebContainerConfigBuilder SslPort(int sslPort)
            {
                config.sslPort = sslPort;
                return this;
            }

            public WebContainerConfigBuilder KeyStorePassword(string keyStorePassword)
            {
                config.keyStorePassword = keyStorePassword;
                return this;
            }

            public WebContainerConfigBuilder Message(string message)
            {
                // The builder method is named Message but fills checkPasswordResultMessage, read
                // back through CheckPasswordResultMessage.
                config.checkPasswordResultMessage = message;
                return this;
            }

            public WebContainerConfig Config { get { return config; } }

        }




        private int port;
        private bool isSslEnabled;
        private int sslPort;
        private string keyStorePassword;
        private string checkPasswordResultMessage;

        /// <summary>
        /// Being private, this constructor forces creation through Create and the builder, so no
        /// other code can set the fields directly.
        /// </summary>
        private WebContainerConfig()
        {
        }

        /// <summary>
        /// Each call returns a new builder wrapping a fresh configuration whose fields start at
        /// their defaults: 0, false and null.
        /// </summary>
        public static WebContainerConfigBuilder Create()
        {
            return new WebContainerConfigBuilder();
        }

        public int Port
        {
            get { return port; }
        }

        public bool IsSslEnabled
        {
            get { return isSslEnabled; }
        }

        public int SslPort
        {
            get { return sslPort; }
        }

        public string KeyStorePassword
        {
            get { return keyStorePassword; }
        }

        public string CheckPasswordResultMessage
        {
            get { return checkPasswordResultMessage; }
        }

    }

}
