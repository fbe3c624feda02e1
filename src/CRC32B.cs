/*
 * Computes the standard reflected CRC-32 of a byte array or of a string's UTF-8 bytes. It uses a
 * 256-entry lookup table that the static constructor builds before any checksum runs.
 */
using System.Text;

public class CRC32B
{
    static uint[] crc_table;

    // create table
    static CRC32B()
    {
        crc_table = new uint[256];
        uint Polynomial = 0xEDB88320;
        uint temp = 0;
        for (uint i = 0; i < crc_table.Length; ++i)
        {
            // Each entry is the CRC of the single byte i, found by eight shift steps, with an XOR
            // of the polynomial whenever the low bit is set.
            temp = i;
            for (int j = 8; j > 0; --j)
            {
                if ((temp & 1) == 1)
                {
                    temp = (temp >> 1) ^ Polynomial;
                }
                else
                {
                    temp >>= 1;
                }
            }
            crc_table[i] = temp;
        }
    }

    public static int Checksum(byte[] buffer)
    {
        uint crc = 0xFFFFFFFF;
        for (int i = 0; i < buffer.Length; ++i)
        {
            var index = (byte)(((crc) & 0xff) ^ buffer[i]);
            crc = crc_table[index] ^ (crc >> 8);
        }
        // Inverting the all-ones-seeded register gives the final CRC. The int cast turns values
        // with the top bit set negative, and ChecksumToUint32 casts them back.
        return (int)~crc;
    }

    public static int Checksum(string text)
    {
        return Checksum(Encoding.UTF8.GetBytes(text));
    }

    public static uint ChecksumToUint32(string text)
    {
        return (uint)Checksum(Encoding.UTF8.GetBytes(text));
    }
}
