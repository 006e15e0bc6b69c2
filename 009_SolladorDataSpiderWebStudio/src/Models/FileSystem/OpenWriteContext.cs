/*
 * Pairs an upload id with the server stream that an OpenWrite callback receives; FileUploader
 * keeps the id for its events and disposes the stream itself.
 */
using System.IO;

namespace Sollador.DataSpider.WebStudio.Models.FileSystem {

    public class OpenWriteContext {

        private readonly string id;
        private readonly Stream stream;

        public OpenWriteContext(string id, Stream stream) {
            this.id = id;
            this.stream = stream;
        }

        public string Id {
            get { return id; }
        }

        public Stream Stream {
            get { return stream; }
        }
    }
}
