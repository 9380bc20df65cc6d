using System;

public static class MathUtilities {
    private static uint[] s_crcTable;

    /// <summary>
    /// Standard CRC-32 (polynomial 0xEDB88320, as zip and zlib) of the first `length` bytes of data,
    /// continuing from crc (0 to start).
    /// </summary>
    public static uint Crc32(uint crc, byte[] data, int length) {
        if (s_crcTable == null) {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++) {
                uint c = n;
                for (int k = 0; k < 8; k++) {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            s_crcTable = table;
        }
        crc = ~crc;
        for (int i = 0; i < length; i++) {
            crc = s_crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
        }
        return ~crc;
    }
}
