// Stand-in for the Wup decoder: reads a struct in the Tars binary format, for the field types that
// AnchorStartArgs uses.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Wup
{
    /// <summary>A struct that takes its fields, by tag, from a decoded Tars buffer.</summary>
    public abstract class TarsStruct
    {
        public abstract void ReadFrom(IReadOnlyDictionary<int, object> fields);

        protected static long Long(IReadOnlyDictionary<int, object> fields, int tag)
        {
            return fields.TryGetValue(tag, out var value) ? (long)value : 0;
        }

        protected static string Str(IReadOnlyDictionary<int, object> fields, int tag)
        {
            return fields.TryGetValue(tag, out var value) ? (string)value : "";
        }
    }

    public static class WupHelper
    {
        /// <summary>Each field is a head byte (type in the low four bits, tag in the high four; tag 15
        /// means the tag is the next byte), then its value: integers big-endian, strings UTF-8 after their length.</summary>
        public static T ByteToResp<T>(this byte[] data) where T : TarsStruct, new()
        {
            var fields = new Dictionary<int, object>();
            int pos = 0;
            ReadOnlySpan<byte> Take(int n)
            {
                var span = data.AsSpan(pos, n);
                pos += n;
                return span;
            }
            while (pos < data.Length)
            {
                byte head = Take(1)[0];
                int type = head & 0x0F, tag = head >> 4;
                if (tag == 15) tag = Take(1)[0];
                fields[tag] = type switch
                {
                    0 => (long)(sbyte)Take(1)[0],
                    1 => (long)BinaryPrimitives.ReadInt16BigEndian(Take(2)),
                    2 => (long)BinaryPrimitives.ReadInt32BigEndian(Take(4)),
                    3 => BinaryPrimitives.ReadInt64BigEndian(Take(8)),
                    12 => 0L,
                    6 => Encoding.UTF8.GetString(Take(Take(1)[0])),
                    7 => Encoding.UTF8.GetString(Take(BinaryPrimitives.ReadInt32BigEndian(Take(4)))),
                    _ => throw new InvalidDataException($"Tars type {type} is not supported")
                };
            }
            var resp = new T();
            resp.ReadFrom(fields);
            return resp;
        }
    }
}
