/*
 * Exchanges JSON arrays over a network stream as length-prefixed UTF-8 strings: Write sends one
 * compact array and flushes, and Read blocks for the next string and parses it. Calls fail once
 * the context is disposed.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;

namespace TorsaRex.Core.Lib.Push {
    internal class ComunicationContext:IDisposable {
        /// <summary>
        /// By default, disposing the context closes the stream.
        /// </summary>
        public ComunicationContext(NetworkStream stream) : this(stream,false) {
        }

        public ComunicationContext(NetworkStream stream,bool leaveStreamOpen) {
            this.leaveStreamOpen = leaveStreamOpen;
            reader = new BinaryReader(stream,Encoding.UTF8);
            writer = new BinaryWriter(stream,Encoding.UTF8);
            disposed = false;
        }

        /// <summary>
        /// Write array to stream
        /// </summary>
        public void Write(JArray data) {
            CheckDisposed();
            // BinaryWriter prefixes the string with its byte length, which the peer's ReadString
            // uses to find where the message ends.
            var dataString = data.ToString(Newtonsoft.Json.Formatting.None);
            writer.Write(dataString);
            writer.Flush();
        }

        /// <summary>
        /// Read array from stream
        /// </summary>
        /// <returns>Array parsed from the stream</returns>
        public JArray Read() {
            CheckDisposed();
            // Fails if the received text is not a JSON array.
            return JArray.Parse(reader.ReadString());
        }

        private void CheckDisposed(){
            if (disposed){
                throw new ObjectDisposedException("this");
            }
        }

        private readonly bool leaveStreamOpen;
        private readonly BinaryReader reader;
        private readonly BinaryWriter writer;
        private bool disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed){
                // Disposing the reader and writer closes the stream, so this is skipped when the
                // caller keeps the stream open.
                if (disposing&&!leaveStreamOpen){
                    reader.Dispose();
                    writer.Dispose();
                }
                disposed = true;
            }
        }
    }
}
