/*
 * Parses a package laid out as an Int64 header length, then a header holding an Int32 entry count
 * and, per entry, an Int32 offset, an Int32 length and a length-prefixed path, then the entry
 * data. The constructor reads the header from the stream's current position into a
 * path-to-location dictionary and records where the data begins. GetNodeData looks up a path,
 * checks its location against the stream length, seeks and reads. Both use one BinaryReader over
 * the caller's stream, which must stay open and seekable.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;

namespace PackageTool
{
    public class PackageReader
    {
        /// <summary>
        /// The stream is left open when this reader is disposed, so the caller owns its lifetime.
        /// </summary>
        private readonly BinaryReader _reader;

        private long _headerDataStart;
        private long _entryStart;

        private struct EntryLocation
        {
            public readonly int Offset;
            public readonly int Length;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public EntryLocation(int offset, int length )
            {
                Offset = offset;
                Length = length;
            }
        }
        
        private Dictionary<string, EntryLocation> _entries;

        public int NodeCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _entries.Count; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PackageReader(Stream sourceStream)
        {
            if (sourceStream == null)
            {
                throw new ArgumentNullException();
            }

            _reader = new BinaryReader(sourceStream, Encoding.Default, true);
            _headerDataStart = sourceStream.Position;

            ReadHeader(ref sourceStream);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetNodeData(string path)
        {
            if (_entries.TryGetValue(path, out var entry))
            {
                var stream = _reader.BaseStream;
                // Offsets count from the end of the header: with _entryStart 100 and Offset 20,
                // reading starts at byte 120.
                var position = _entryStart + entry.Offset;
                // Length is compared with the bytes remaining rather than added to position, so
                // the test cannot overflow.
                if (entry.Offset < 0 || entry.Length < 0 || position > stream.Length || entry.Length > stream.Length - position)
                {
                    throw new InvalidDataException("Entry location lies outside the package.");
                }

                stream.Position = position;
                return _reader.ReadBytes(entry.Length);
            }

            throw new ArgumentException("No node was found at path ");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadHeader(ref Stream sourceStream)
        {
            var headerLength = _reader.ReadInt64();
            var remaining = sourceStream.Length - sourceStream.Position;
            // The int.MaxValue cap is needed because ReadBytes takes an int count.
            if (headerLength < 0 || headerLength > remaining || headerLength > int.MaxValue)
            {
                throw new InvalidDataException("Invalid package header length.");
            }

            var slice = _reader.ReadBytes((int)headerLength);

            using (var ms = new MemoryStream(slice))
            {
                using (var mr = new BinaryReader(ms, Encoding.Default, false))
                {
                    var c = mr.ReadInt32();
                    // Each entry takes at least 9 bytes: two Int32 values and a length-prefixed string.
                    if (c < 0 || c > (slice.Length - 4) / 9)
                    {
                        throw new InvalidDataException("Invalid package entry count.");
                    }
                    _entries = new Dictionary<string, EntryLocation>(c);
                    for (var i = 0; i < c; i++)
                    {
                        var start = mr.ReadInt32();
                        var length = mr.ReadInt32();
                        var path = mr.ReadString();
                        // A duplicate path makes Add throw ArgumentException, which aborts
                        // construction.
                        _entries.Add(path, new EntryLocation(start, length));
                    }
                }
            }

            // Entry data starts right after the header bytes just read.
            _entryStart = sourceStream.Position;
        }
    }
}
