/*
 * Encrypts and decrypts text by sending it to the server's cryptoManager service; nothing is
 * computed locally. Each call posts one command carrying the text as its value parameter. It then
 * passes the text of the first result's encrypted or decrypted parameter to the callback. The
 * single instance holds no state, so calls do not affect each other.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Sollador.DataSpider.WebStudio.Models.Communication;

namespace Sollador.DataSpider.WebStudio.Models.Crypto {
    public class CryptoManager {
        private static readonly CryptoManager instance = new CryptoManager();
        
        private CryptoManager() {}
        
        public static CryptoManager Instance {
            get { return instance; }
        }
        
        // 텍스트를 암호화한다.
        public void Encrypt(string text, Action<string> callback) {
            Request request = Request.CreateCommand("encrypt").Param("value", text).Request;
                
            StudioContext.PostCommandAsync("cryptoManager", request, response => {
                if (callback != null) {
                    // With a null callback the request is still sent and the reply is discarded.
                    callback(response.Results[0].GetParam("encrypted").Text);
                }
            });
        }
        
        // 텍스트를 복호화한다.
        public void Decrypt(string text, Action<string> callback) {
            Request request = Request.CreateCommand("decrypt").Param("value", text).Request;
                
            StudioContext.PostCommandAsync("cryptoManager", request, response => {
                if (callback != null) {
                    callback(response.Results[0].GetParam("decrypted").Text);
                }
            });
        }
    }
}
