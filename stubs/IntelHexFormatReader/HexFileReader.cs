// Stand-in for IntelHexFormatReader (not served by NuGet here): an Intel HEX parser filling a flash-sized memory image.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace IntelHexFormatReader.Model
{
    public class MemoryCell
    {
        public MemoryCell(int address) { Address = address; }

        public int Address { get; }
        /// <summary>True once a data record wrote this cell.</summary>
        public bool Modified { get; set; }
        /// <summary>0xFF (erased flash) until written.</summary>
        public byte Value { get; set; } = 0xFF;
    }

    public class MemoryBlock
    {
        public MemoryBlock(int size)
        {
            Cells = Enumerable.Range(0, size).Select(a => new MemoryCell(a)).ToArray();
        }

        public int Size => Cells.Length;
        public MemoryCell[] Cells { get; }
        /// <summary>Highest address written by a data record, or -1 when none was.</summary>
        public int HighestModifiedOffset { get; internal set; } = -1;
    }
}

namespace IntelHexFormatReader
{
    using IntelHexFormatReader.Model;

    /// <summary>
    /// Records: 00 data, 01 end of file, 02 extended segment address, 04 extended linear address;
    /// 03 and 05 (start addresses) are accepted and ignored. Every line needs the ':' prefix, whole
    /// hex bytes, a length matching its data and a valid checksum; blank lines are skipped and lines
    /// after the end-of-file record are not read. Errors throw InvalidDataException naming the line.
    /// </summary>
    public class HexFileReader
    {
        private readonly IEnumerable<string> _lines;
        private readonly int _memorySize;

        public HexFileReader(IEnumerable<string> lines, int memorySize)
        {
            if (memorySize <= 0) throw new ArgumentOutOfRangeException(nameof(memorySize));
            _lines = lines ?? throw new ArgumentNullException(nameof(lines));
            _memorySize = memorySize;
        }

        public MemoryBlock Parse()
        {
            var block = new MemoryBlock(_memorySize);
            var baseAddress = 0;
            var lineNumber = 0;
            foreach (var raw in _lines)
            {
                lineNumber++;
                var line = raw?.Trim();
                if (string.IsNullOrEmpty(line)) continue;
                var bytes = Decode(line, lineNumber);
                int length = bytes[0], offset = (bytes[1] << 8) | bytes[2], type = bytes[3];
                switch (type)
                {
                    case 0x00:
                        for (var i = 0; i < length; i++)
                        {
                            var address = baseAddress + ((offset + i) & 0xFFFF);
                            if (address >= _memorySize)
                                throw Error(lineNumber, $"address 0x{address:X} is outside the {_memorySize}-byte memory");
                            block.Cells[address].Value = bytes[4 + i];
                            block.Cells[address].Modified = true;
                            block.HighestModifiedOffset = Math.Max(block.HighestModifiedOffset, address);
                        }
                        break;
                    case 0x01:
                        return block;
                    case 0x02:
                    case 0x04:
                        if (length != 2) throw Error(lineNumber, $"record type {type:X2} needs 2 data bytes");
                        baseAddress = ((bytes[4] << 8) | bytes[5]) << (type == 0x02 ? 4 : 16);
                        break;
                    case 0x03:
                    case 0x05:
                        break;
                    default:
                        throw Error(lineNumber, $"unknown record type {type:X2}");
                }
            }
            throw new InvalidDataException("Intel HEX: no end-of-file record.");
        }

        private static byte[] Decode(string line, int lineNumber)
        {
            if (line[0] != ':') throw Error(lineNumber, "missing ':'");
            if (line.Length % 2 == 0 || line.Length < 11) throw Error(lineNumber, "malformed record");
            var bytes = new byte[(line.Length - 1) / 2];
            for (var i = 0; i < bytes.Length; i++)
                if (!byte.TryParse(line.Substring(1 + 2 * i, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out bytes[i]))
                    throw Error(lineNumber, "non-hex character");
            if (bytes.Length != bytes[0] + 5) throw Error(lineNumber, "length does not match the byte count");
            if (bytes.Aggregate(0, (sum, b) => sum + b) % 256 != 0) throw Error(lineNumber, "bad checksum");
            return bytes;
        }

        private static InvalidDataException Error(int lineNumber, string message) =>
            new InvalidDataException($"Intel HEX line {lineNumber}: {message}.");
    }
}
