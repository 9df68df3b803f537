// Stand-in for the SmartFox 2X client library: the frame codec shared by the client and the server
// stand-in. A frame is a 4-byte big-endian length, then that many bytes of SFSObject.ToBinary().
using System;
using System.Buffers.Binary;
using System.IO;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace Sfs2X.Core
{
    public static class FrameCodec
    {
        public static void Write(Stream stream, ISFSObject message)
        {
            byte[] body = message.ToBinary().Bytes;
            var frame = new byte[4 + body.Length];
            BinaryPrimitives.WriteInt32BigEndian(frame, body.Length);
            Buffer.BlockCopy(body, 0, frame, 4, body.Length);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        // Returns null when the stream ends cleanly before a new frame.
        public static ISFSObject Read(Stream stream)
        {
            var head = new byte[4];
            if (!ReadFully(stream, head))
                return null;
            var body = new byte[BinaryPrimitives.ReadInt32BigEndian(head)];
            if (!ReadFully(stream, body))
                throw new EndOfStreamException("Connection closed inside a frame");
            return SFSObject.NewFromBinaryData(new ByteArray(body));
        }

        private static bool ReadFully(Stream stream, byte[] buffer)
        {
            int done = 0;
            while (done < buffer.Length)
            {
                int n = stream.Read(buffer, done, buffer.Length - done);
                if (n == 0)
                {
                    if (done == 0)
                        return false;
                    throw new EndOfStreamException("Connection closed inside a frame");
                }
                done += n;
            }
            return true;
        }
    }
}
