/*
 * Holds the settings for one database connection as plain settable text: type, jar class path,
 * URL, user and password.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Sollador.DataSpider.WebStudio.Models.Database {
    public class ConnectionConfig {
        public string Type { get; set; }
        public string JarClassPath { get; set; }
        public string Url { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
    }
}
