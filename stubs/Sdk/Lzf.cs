// Stands in for the LZF compression library (namespace Lzf, class LZF) that GCompress calls: the LZF
// format, written from its callers and the format.
//
// Format: a run of chunks, each starting with a control byte c.
//   c < 32:  c + 1 literal bytes follow.
//   c >= 32: a back reference. len = c >> 5; when len is 7, one more byte is added to it. The next
//            byte and the low 5 bits of c give the offset: the copy starts at
//            out - ((c & 31) << 8 | byte) - 1 and runs len + 2 bytes (it may overlap its own output).
using System;

namespace Lzf
{
	public sealed class LZF
	{
		const int HLOG = 14;
		const int MAX_LIT = 32;
		const int MAX_OFF = 1 << 13;
		const int MAX_REF = (1 << 8) + (1 << 3);	// 264: 7 + 255 + 2

		readonly int[] m_hashTable = new int[1 << HLOG];

		// Returns the compressed length, or 0 when the output does not fit in outLen bytes.
		public int Compress(byte[] input, int inLen, byte[] output, int outLen)
		{
			Array.Clear(m_hashTable, 0, m_hashTable.Length);

			int ip = 0;
			int op = 0;
			int lit = 0;	// first byte not written yet

			while (ip < inLen - 2)
			{
				int v = (input[ip] << 16) | (input[ip + 1] << 8) | input[ip + 2];
				int h = (int)(((uint)v * 2654435761u) >> (32 - HLOG));
				int r = m_hashTable[h] - 1;
				m_hashTable[h] = ip + 1;

				int off = ip - r - 1;
				if (r < 0 || off >= MAX_OFF || input[r] != input[ip] || input[r + 1] != input[ip + 1] || input[r + 2] != input[ip + 2])
				{
					ip++;
					continue;
				}

				op = PutLiterals(input, lit, ip - lit, output, op, outLen);
				if (op < 0)
					return 0;

				int max = Math.Min(MAX_REF, inLen - ip);
				int len = 3;
				while (len < max && input[r + len] == input[ip + len])
					len++;

				int n = len - 2;
				if (op + (n < 7 ? 2 : 3) > outLen)
					return 0;
				if (n < 7)
				{
					output[op++] = (byte)((n << 5) | (off >> 8));
				}
				else
				{
					output[op++] = (byte)((7 << 5) | (off >> 8));
					output[op++] = (byte)(n - 7);
				}
				output[op++] = (byte)off;

				ip += len;
				lit = ip;
			}

			op = PutLiterals(input, lit, inLen - lit, output, op, outLen);
			return op < 0 ? 0 : op;
		}

		// Returns the decompressed length, or 0 when the data is broken or does not fit in outLen bytes.
		public int Decompress(byte[] input, int inLen, byte[] output, int outLen)
		{
			int ip = 0;
			int op = 0;

			while (ip < inLen)
			{
				int c = input[ip++];
				if (c < MAX_LIT)
				{
					int n = c + 1;
					if (op + n > outLen || ip + n > inLen)
						return 0;
					Buffer.BlockCopy(input, ip, output, op, n);
					ip += n;
					op += n;
					continue;
				}

				int len = c >> 5;
				if (len == 7)
				{
					if (ip >= inLen)
						return 0;
					len += input[ip++];
				}
				if (ip >= inLen)
					return 0;
				int r = op - (((c & 31) << 8) | input[ip++]) - 1;
				len += 2;
				if (r < 0 || op + len > outLen)
					return 0;
				while (0 < len--)
					output[op++] = output[r++];
			}

			return op;
		}

		// Writes count bytes from input[start] as literal runs of at most 32; -1 when they do not fit.
		static int PutLiterals(byte[] input, int start, int count, byte[] output, int op, int outLen)
		{
			while (0 < count)
			{
				int n = Math.Min(MAX_LIT, count);
				if (op + 1 + n > outLen)
					return -1;
				output[op++] = (byte)(n - 1);
				Buffer.BlockCopy(input, start, output, op, n);
				op += n;
				start += n;
				count -= n;
			}
			return op;
		}
	}
}
