/*
 * Builds a multipart form body in memory from an optional set of text fields and an optional set
 * of named streams. Build writes all fields, then all files, then a closing trailer, and returns
 * the bytes. The two writers share isFirstPart, so only the very first part, whichever writer
 * emits it, gets the opening boundary form. isFirstPart is set to true only in the constructor.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;

namespace Holders
{
    internal class MultipartFormBuilder
    {
        private const string DefaultContentType = "application/octet-stream";
        private string boundary;
        private NameValueCollection fields;
        private Dictionary<string, Stream> files;
        private byte[] boundaryBytes;
        private byte[] firstBoundaryBytes;
        private byte[] trailerBytes;
        private bool isFirstPart;

        public MultipartFormBuilder(string boundary, NameValueCollection fields, Dictionary<string, Stream> files)
        {
            isFirstPart = true;
            this.boundary = boundary;
            this.fields = fields;
            this.files = files;
            // The three delimiters are encoded once, as ASCII, from the caller's boundary wrapped
            // in pooled text. Part contents are encoded later as UTF-8.
            boundaryBytes = Encoding.ASCII.GetBytes(StringPool.ReadString(15019) + boundary + StringPool.ReadString(15028));
            firstBoundaryBytes = Encoding.ASCII.GetBytes(StringPool.ReadString(15033) + boundary + StringPool.ReadString(15028));
            trailerBytes = Encoding.ASCII.GetBytes(StringPool.ReadString(15019) + boundary + StringPool.ReadString(15038));
        }

        public byte[] Build()
        {
            MemoryStream stream = new MemoryStream();
            if (fields != null)
            {
                WriteFields(stream);
            }
            if (files != null)
            {
                WriteFiles(stream);
            }
            // The trailer is written even when both collections are null, so an empty form still
            // ends with the closing delimiter.
            stream.Write(trailerBytes, 0, trailerBytes.Length);
            return StreamHelper.ReadAllBytes(stream, ConstantPool.ReadInt32(4640) != 0);
        }

        private void WriteFields(Stream stream)
        {
            string template = StringPool.ReadString(14683);
            foreach (string key in fields.Keys)
            {
                if (isFirstPart)
                {
                    stream.Write(firstBoundaryBytes, 0, firstBoundaryBytes.Length);
                    isFirstPart = false;
                }
                else
                {
                    stream.Write(boundaryBytes, 0, boundaryBytes.Length);
                }
                // For a NameValueCollection key with several values, this yields one part whose
                // value is those values joined by commas, as the indexer returns them.
                string item = string.Format(template, key, fields[key]);
                byte[] itemBytes = Encoding.UTF8.GetBytes(item);
                stream.Write(itemBytes, 0, itemBytes.Length);
            }
        }

        private void WriteFiles(Stream stream)
        {
            string headerTemplate = StringPool.ReadString(14782);
            foreach (KeyValuePair<string, Stream> file in files)
            {
                if (isFirstPart)
                {
                    stream.Write(firstBoundaryBytes, 0, firstBoundaryBytes.Length);
                    isFirstPart = false;
                }
                else
                {
                    stream.Write(boundaryBytes, 0, boundaryBytes.Length);
                }
                string header = string.Format(headerTemplate, string.Empty, file.Key, StringPool.ReadString(14970));
                byte[] headerBytes = Encoding.UTF8.GetBytes(header);
                stream.Write(headerBytes, 0, headerBytes.Length);
                // Reading Length and calling Seek both need a seekable stream. The checked cast
                // throws OverflowException for a stream longer than int.MaxValue bytes rather than
                // wrapping to a wrong size. Because of the seek to the start, a stream the caller
                // has already read is still sent in full.
                byte[] buffer = new byte[checked((int)file.Value.Length)];
                file.Value.Seek(0, SeekOrigin.Begin);
                // A single Read may return fewer bytes than asked, so reading goes on until the
                // buffer is full or the stream ends.
                for (int offset = 0, read = 1; read > 0 && offset < buffer.Length; offset += read)
                {
                    read = file.Value.Read(buffer, offset, buffer.Length - offset);
                }
                stream.Write(buffer, 0, buffer.Length);
            }
        }
    }
}
