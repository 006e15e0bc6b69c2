/*
 * Deserializes a JSON string into a T with DataContractJsonSerializer. The result is returned
 * typed as object, so callers must cast it.
 */
using System.Text;
using System.Runtime.Serialization.Json;
using System.IO;

namespace ZalleNor.SalesforceWebAssistant.Common
{
    /// <summary>
    /// JSON⇒クラス変換機能を提供する
    /// </summary>
    public static class JsonSerializer
    {
        /// <summary>
        /// JSON文字列をクラスに変換して返す
        /// </summary>
        /// <param name="jsonSerializeString">JSON文字列</param>
        /// <returns>変換後のオブジェクト</returns>
        public static object getDesirializeObject<T>(string jsonSerializeString)
        {

            try
            {
                //変換先クラスの指定
                var serializer = new DataContractJsonSerializer(typeof(T));

                // The string is written into the stream as UTF-16 bytes (Encoding.Unicode).
                using (MemoryStream memoryStream = new MemoryStream(Encoding.Unicode.GetBytes(jsonSerializeString)))
                {
                    //パース
                    return serializer.ReadObject(memoryStream);
                }
            }
            catch
            {
                // Any failure, including a null input or malformed JSON, returns null instead of
                // throwing.
                return null;
            }
        }

    }
}
