/*
 * Checks a signature against a table loaded from text key data. The message is hashed to pick one
 * fixed-width table entry, the signature is hashed, and the leading bytes of that digest must
 * equal the entry. Both hashes go through HashIterated, which drives the nested HashEngine: a hash
 * over 64-byte blocks with a four-word running state, three rounds per block, length padding and a
 * 16-byte digest. One engine instance holds that state for every call, so each computation starts
 * with Initialize, and calls on the same verifier must not overlap.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public sealed class SignatureVerifier
{
    /// <summary>
    /// Size in bytes of the digest that HashEngine produces.
    /// </summary>
    private const int HashLength = 16;

    /// <summary>
    /// Reused for every hash this verifier computes; HashIterated resets it before each
    /// computation.
    /// </summary>
    private SignatureVerifier.HashEngine hashEngine = new SignatureVerifier.HashEngine();

    /// <summary>
    /// Packed fixed-width entries, each signatureLength bytes long, so entry k starts at byte k *
    /// signatureLength.
    /// </summary>
    private byte[] signatureTable;

    private byte[] secretKey;

    /// <summary>
    /// These defaults stay in effect only when the constructor gets null or empty key data;
    /// otherwise both are read or derived from that data.
    /// </summary>
    private int entryCount = 10000;

    private int signatureLength = 8;

    /// <summary>
    /// True when the second key line was non-empty; the key bytes themselves take no part in
    /// VerifySignature.
    /// </summary>
    public bool HaveSecretKey
    {
        get
        {
            bool result;
            if (this.secretKey == null)
            {
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }
    }

    /// <summary>
    /// Key data has three newline-separated lines: the entry length as an integer, a Base64 key,
    /// and a Base64 table. CRLF is turned into LF and the text is trimmed before splitting, so
    /// Windows line endings and a trailing newline do not create extra or empty elements.
    /// </summary>
    public SignatureVerifier(string keyData)
    {
        if (!string.IsNullOrEmpty(keyData))
        {
            string[] array = keyData.Replace("\r\n", "\n").Trim().Split(new char[]
            {
                '\n'
            });
            int num = 0;
            this.signatureLength = int.Parse(array[num]);
            num++;
            this.secretKey = ((!string.IsNullOrEmpty(array[num])) ? Convert.FromBase64String(array[num]) : null);
            num++;
            this.signatureTable = ((!string.IsNullOrEmpty(array[num])) ? Convert.FromBase64String(array[num]) : null);
            num++;
            // Integer division drops a partial trailing entry; for example, an 8003-byte table
            // with length 8 gives 1000 entries.
            this.entryCount = this.signatureTable.Length / this.signatureLength;
        }
    }

    /// <summary>
    /// The text is encoded as UTF-8 before hashing, so the signing side must hash the same bytes.
    /// </summary>
    public bool VerifySignature(string message, byte[] signature)
    {
        return this.VerifySignature(Encoding.UTF8.GetBytes(message), signature);
    }

    public bool VerifySignature(byte[] message, byte[] signature)
    {
        // A wrong signature length is rejected before any hashing. The reads below also need
        // signatureLength between 4 and 16 to stay inside the 16-byte digest.
        if (message == null || message.Length == 0 || signature == null || signature.Length == 0 || signature.Length != this.signatureLength)
        {
            return false;
        }
        // Without a table, as after null or empty key data, every signature fails.
        if (this.signatureTable == null)
        {
            return false;
        }
        byte[] array = this.HashIterated(message);
        // With length 8, this reads digest bytes 8 to 11 as a uint; if that value is 123456 and
        // entryCount is 10000, 123456 % 10000 = 3456, so the entry starts at byte 3456 * 8 =
        // 27648. The modulo keeps the index below entryCount, so the whole entry lies inside the
        // table.
        long num = (long)((ulong)(BitConverter.ToUInt32(array, array.Length - this.signatureLength) % (uint)this.entryCount) * (ulong)((long)this.signatureLength));
        byte[] array2 = new byte[this.signatureLength];
        for (int i = 0; i < this.signatureLength; i++)
        {
            array2[i] = this.signatureTable[num + i];
        }
        // Only the first signatureLength bytes of the signature's digest are compared, and the
        // loop returns at the first mismatch.
        byte[] array3 = this.HashIterated(signature);
        for (int j = 0; j < this.signatureLength; j++)
        {
            if (array2[j] != array3[j])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Hashes once and keeps that digest, then runs 100 more passes. Each pass writes its index
    /// into byte 0 of the current buffer and rehashes it, and the last digest is mixed into the
    /// first. Byte 0 must exist, which VerifySignature ensures by rejecting empty input.
    /// </summary>
    private byte[] HashIterated(byte[] data)
    {
        this.hashEngine.Initialize();
        byte[] array = this.hashEngine.ComputeHash(data);
        for (int i = 0; i < 100; i++)
        {
            data[0] = (byte)i;
            this.hashEngine.Initialize();
            data = this.hashEngine.ComputeHash(data);
        }
        for (int j = 0; j < data.Length; j++)
        {
            // Addition binds tighter than XOR, so each byte is data[j] ^ (array[j] + j), truncated
            // to a byte; for j = 3 and array[j] = 0xFE, the sum 0x101 becomes an XOR with 0x01
            // after truncation.
            array[j] = (byte)(data[j] ^ array[j] + j);
        }
        return array;
    }

    /// <summary>
    /// Hashes 64-byte blocks into four 32-bit state words and returns them as a 16-byte digest; the
    /// state carries over between calls until Initialize resets it.
    /// </summary>
    public sealed class HashEngine
    {
        private const int BitsPerWord = 32;

        private const int BitsPerByte = 8;

        private const int BytesPerWord = 4;

        private const int WordsPerBlock = 16;

        private const int StateWords = 4;

        private const int LengthBytes = 8;

        private const int BlockSize = 64;

        private const int PaddingByte = 128;

        private const int LengthOffset = 56;

        private const int DigestSize = 16;

        /// <summary>
        /// The four starting state words that ResetState loads.
        /// </summary>
        private const uint InitA = 1732584193u;

        private const uint InitB = 4023233417u;

        private const uint InitC = 2562383102u;

        private const uint InitD = 271733878u;

        private const uint Round2Constant = 1518500249u;

        private const uint Round3Constant = 1859775393u;

        private const int Round1Shift1 = 3;

        private const int Round1Shift2 = 7;

        private const int Round1Shift3 = 11;

        private const int Round1Shift4 = 19;

        private const int Round2Shift1 = 3;

        private const int Round2Shift2 = 5;

        private const int Round2Shift3 = 9;

        private const int Round2Shift4 = 13;

        private const int Round3Shift1 = 3;

        private const int Round3Shift2 = 9;

        private const int Round3Shift3 = 11;

        private const int Round3Shift4 = 15;

        /// <summary>
        /// Running chaining words; ResetState replaces the array, and ProcessBlock updates it in
        /// place.
        /// </summary>
        private uint[] state;

        /// <summary>
        /// Bit length from BitConverter, written into bytes 56 to 63 of the final block.
        /// </summary>
        private readonly byte[] lengthBytes;

        public HashEngine()
        {
            this.state = new uint[4];
            this.lengthBytes = new byte[8];
            this.ResetState();
        }

        /// <summary>
        /// Must run between hashes, because ComputeUInt32Hash continues from whatever state is
        /// present.
        /// </summary>
        public void Initialize()
        {
            this.ResetState();
            Array.Clear(this.lengthBytes, 0, 8);
        }

        public byte[] ComputeHash(byte[] data)
        {
            return this.ComputeHash(data, 0, data.Length);
        }

        /// <summary>
        /// Copies the four state words into a new array so the caller does not hold the engine's
        /// live state.
        /// </summary>
        public byte[] ComputeHash(byte[] data, int offset, int count)
        {
            uint[] array = this.ComputeUInt32Hash(data, offset, count);
            byte[] array2 = new byte[16];
            Buffer.BlockCopy(array, 0, array2, 0, 16);
            return array2;
        }

        public uint[] ComputeUInt32Hash(byte[] data)
        {
            return this.ComputeUInt32Hash(data, 0, data.Length);
        }

        /// <summary>
        /// Returns null for null or empty data, and an end past the array is clamped to the array
        /// length.
        /// </summary>
        public uint[] ComputeUInt32Hash(byte[] data, int offset, int count)
        {
            if (data == null)
            {
                return null;
            }
            if (data.Length == 0)
            {
                return null;
            }
            int num = offset + count;
            if (data.Length < num)
            {
                num = data.Length;
            }
            uint[] array = new uint[16];
            int num2;
            // Only whole blocks are processed here; with 100 bytes at offset 0, bytes 0 to 63 form
            // one block and 36 bytes remain.
            for (num2 = offset; num2 <= num - 64; num2 += 64)
            {
                Buffer.BlockCopy(data, num2, array, 0, 64);
                this.ProcessBlock(array);
            }
            // The length comes from the end position, so with offset 0 it is the byte count times
            // 8, for example 100 gives 800.
            BitConverter.GetBytes((ulong)((long)num) * 8uL).CopyTo(this.lengthBytes, 0);
            // Zeroing first leaves every byte after the copied tail as zero padding.
            Array.Clear(array, 0, 16);
            Buffer.BlockCopy(data, num2, array, 0, num - num2);
            this.Finish(array, num - num2);
            // Returns the internal array, so later hashing on this engine changes the values the
            // caller holds.
            return this.state;
        }

        /// <summary>
        /// Zeros the state rather than loading the start words, so Initialize is needed before the
        /// next hash.
        /// </summary>
        public void Clear()
        {
            Array.Clear(this.state, 0, 4);
            Array.Clear(this.lengthBytes, 0, 8);
        }

        private void ResetState()
        {
            this.state = new uint[4];
            this.state[0] = 1732584193u;
            this.state[1] = 4023233417u;
            this.state[2] = 2562383102u;
            this.state[3] = 271733878u;
        }

        /// <summary>
        /// Writes 0x80 right after the tail. A tail of 56 bytes or more leaves no room for the
        /// 8-byte length, so that block is processed and a zeroed extra block takes the length; for
        /// example, a 60-byte tail needs two blocks.
        /// </summary>
        private void Finish(uint[] block, int remaining)
        {
            Buffer.BlockCopy(new byte[]
            {
                128
            }, 0, block, remaining, 1);
            if (remaining >= 56)
            {
                this.ProcessBlock(block);
                Array.Clear(block, 0, 16);
            }
            Buffer.BlockCopy(this.lengthBytes, 0, block, 56, 8);
            this.ProcessBlock(block);
        }

        /// <summary>
        /// Blocks of any length other than 16 words are ignored. The four working words rotate
        /// roles at each step, and three passes of 16 steps each read every block word once.
        /// </summary>
        private void ProcessBlock(uint[] block)
        {
            if (block.Length == 16)
            {
                uint num = this.state[0];
                uint num2 = this.state[1];
                uint num3 = this.state[2];
                uint num4 = this.state[3];
                num = SignatureVerifier.HashEngine.Round1Step(num, num2, num3, num4, block[0], 3);
                num4 = SignatureVerifier.HashEngine.Round1Step(num4, num, num2, num3, block[1], 7);
                num3 = SignatureVerifier.HashEngine.Round1Step(num3, num4, num, num2, block[2], 11);
                num2 = SignatureVerifier.HashEngine.Round1Step(num2, num3, num4, num, block[3], 19);
                num = SignatureVerifier.HashEngine.Round1Step(num, num2, num3, num4, block[4], 3);
                num4 = SignatureVerifier.HashEngine.Round1Step(num4, num, num2, num3, block[5], 7);
                num3 = SignatureVerifier.HashEngine.Round1Step(num3, num4, num, num2, block[6], 11);
                num2 = SignatureVerifier.HashEngine.Round1Step(num2, num3, num4, num, block[7], 19);
                num = SignatureVerifier.HashEngine.Round1Step(num, num2, num3, num4, block[8], 3);
                num4 = SignatureVerifier.HashEngine.Round1Step(num4, num, num2, num3, block[9], 7);
                num3 = SignatureVerifier.HashEngine.Round1Step(num3, num4, num, num2, block[10], 11);
                num2 = SignatureVerifier.HashEngine.Round1Step(num2, num3, num4, num, block[11], 19);
                num = SignatureVerifier.HashEngine.Round1Step(num, num2, num3, num4, block[12], 3);
                num4 = SignatureVerifier.HashEngine.Round1Step(num4, num, num2, num3, block[13], 7);
                num3 = SignatureVerifier.HashEngine.Round1Step(num3, num4, num, num2, block[14], 11);
                num2 = SignatureVerifier.HashEngine.Round1Step(num2, num3, num4, num, block[15], 19);
                // The second pass reads words in column order: 0, 4, 8, 12, then 1, 5, 9, 13, and
                // so on.
                num = SignatureVerifier.HashEngine.Round2Step(num, num2, num3, num4, block[0], 3);
                num4 = SignatureVerifier.HashEngine.Round2Step(num4, num, num2, num3, block[4], 5);
                num3 = SignatureVerifier.HashEngine.Round2Step(num3, num4, num, num2, block[8], 9);
                num2 = SignatureVerifier.HashEngine.Round2Step(num2, num3, num4, num, block[12], 13);
                num = SignatureVerifier.HashEngine.Round2Step(num, num2, num3, num4, block[1], 3);
                num4 = SignatureVerifier.HashEngine.Round2Step(num4, num, num2, num3, block[5], 5);
                num3 = SignatureVerifier.HashEngine.Round2Step(num3, num4, num, num2, block[9], 9);
                num2 = SignatureVerifier.HashEngine.Round2Step(num2, num3, num4, num, block[13], 13);
                num = SignatureVerifier.HashEngine.Round2Step(num, num2, num3, num4, block[2], 3);
                num4 = SignatureVerifier.HashEngine.Round2Step(num4, num, num2, num3, block[6], 5);
                num3 = SignatureVerifier.HashEngine.Round2Step(num3, num4, num, num2, block[10], 9);
                num2 = SignatureVerifier.HashEngine.Round2Step(num2, num3, num4, num, block[14], 13);
                num = SignatureVerifier.HashEngine.Round2Step(num, num2, num3, num4, block[3], 3);
                num4 = SignatureVerifier.HashEngine.Round2Step(num4, num, num2, num3, block[7], 5);
                num3 = SignatureVerifier.HashEngine.Round2Step(num3, num4, num, num2, block[11], 9);
                num2 = SignatureVerifier.HashEngine.Round2Step(num2, num3, num4, num, block[15], 13);
                // The third pass reads words in the order 0, 8, 4, 12, 2, 10, 6, 14, 1, 9, 5, 13,
                // 3, 11, 7, 15.
                num = SignatureVerifier.HashEngine.Round3Step(num, num2, num3, num4, block[0], 3);
                num4 = SignatureVerifier.HashEngine.Round3Step(num4, num, num2, num3, block[8], 9);
                num3 = SignatureVerifier.HashEngine.Round3Step(num3, num4, num, num2, block[4], 11);
                num2 = SignatureVerifier.HashEngine.Round3Step(num2, num3, num4, num, block[12], 15);
                num = SignatureVerifier.HashEngine.Round3Step(num, num2, num3, num4, block[2], 3);
                num4 = SignatureVerifier.HashEngine.Round3Step(num4, num, num2, num3, block[10], 9);
                num3 = SignatureVerifier.HashEngine.Round3Step(num3, num4, num, num2, block[6], 11);
                num2 = SignatureVerifier.HashEngine.Round3Step(num2, num3, num4, num, block[14], 15);
                num = SignatureVerifier.HashEngine.Round3Step(num, num2, num3, num4, block[1], 3);
                num4 = SignatureVerifier.HashEngine.Round3Step(num4, num, num2, num3, block[9], 9);
                num3 = SignatureVerifier.HashEngine.Round3Step(num3, num4, num, num2, block[5], 11);
                num2 = SignatureVerifier.HashEngine.Round3Step(num2, num3, num4, num, block[13], 15);
                num = SignatureVerifier.HashEngine.Round3Step(num, num2, num3, num4, block[3], 3);
                num4 = SignatureVerifier.HashEngine.Round3Step(num4, num, num2, num3, block[11], 9);
                num3 = SignatureVerifier.HashEngine.Round3Step(num3, num4, num, num2, block[7], 11);
                num2 = SignatureVerifier.HashEngine.Round3Step(num2, num3, num4, num, block[15], 15);
                // Additions wrap modulo 2^32, feeding the block's result into the running state.
                this.state[0] += num;
                this.state[1] += num2;
                this.state[2] += num3;
                this.state[3] += num4;
            }
        }

        /// <summary>
        /// The shift must be between 1 and 31; the callers only pass values from 3 to 19.
        /// </summary>
        private static uint RotateLeft(uint value, int shift)
        {
            return value << shift | value >> 32 - shift;
        }

        /// <summary>
        /// Takes each bit from y where x has a 1, and from z where x has a 0.
        /// </summary>
        private static uint Select(uint x, uint y, uint z)
        {
            return (x & y) | (~x & z);
        }

        /// <summary>
        /// Each result bit is set where at least two of the three inputs have it set.
        /// </summary>
        private static uint Majority(uint x, uint y, uint z)
        {
            return (x & y) | (x & z) | (y & z);
        }

        private static uint Parity(uint x, uint y, uint z)
        {
            return x ^ y ^ z;
        }

        /// <summary>
        /// The first round adds no constant, unlike the second and third.
        /// </summary>
        private static uint Round1Step(uint a, uint b, uint c, uint d, uint word, int shift)
        {
            return SignatureVerifier.HashEngine.RotateLeft(a + SignatureVerifier.HashEngine.Select(b, c, d) + word, shift);
        }

        private static uint Round2Step(uint a, uint b, uint c, uint d, uint word, int shift)
        {
            return SignatureVerifier.HashEngine.RotateLeft(a + SignatureVerifier.HashEngine.Majority(b, c, d) + word + 1518500249u, shift);
        }

        private static uint Round3Step(uint a, uint b, uint c, uint d, uint word, int shift)
        {
            return SignatureVerifier.HashEngine.RotateLeft(a + SignatureVerifier.HashEngine.Parity(b, c, d) + word + 1859775393u, shift);
        }
    }
}
