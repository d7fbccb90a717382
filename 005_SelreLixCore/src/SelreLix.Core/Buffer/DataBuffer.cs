/*
 * A growable byte queue. Writes always append at the end of the backing array, which grows to
 * exactly the new length with the old bytes copied in. Reads take bytes from a cursor (Position)
 * that moves toward the end (Capacity). Indexed reads check bounds but leave Position alone. Flip
 * and Skip drop the bytes already read by copying the unread tail into a new array, and Clear
 * drops the array. Order picks big- or little-endian layout for two-byte values, which the nested
 * Bits helpers build and split byte by byte through GetInternal and PutInternal. String reads
 * decode straight from the backing array through an ArraySegment, in null-terminated, fixed-width
 * and read-everything forms.
 */
using System;
using System.Linq;
using System.Text;

namespace SelreLix.Core.Buffer
{
    public class DataBuffer
    {
        /// <summary>
        /// Backing store. It is null until the first append and again after Clear. Its whole length
        /// is Capacity, so every byte in it is written data and there is no separate limit.
        /// </summary>
        protected byte[] _hb;

        /// <summary>
        /// Read cursor: the index of the next unread byte. Reads advance it, appends never touch
        /// it, and Flip resets it to 0.
        /// </summary>
        private int _position = 0;
        public int Position
        {
            get { return _position; }
            protected set { _position = value; }
        }

        public int Capacity
        {
            get { return _hb == null ? 0 : _hb.Length; }
            // The setter only grows. A larger value allocates a zero-filled array and copies the
            // old bytes; an equal or smaller value is ignored. For example, Capacity 4 set to 6
            // gives a 6-byte array with bytes 0..3 copied and bytes 4..5 zero.
            set
            {
                if (value > Capacity)
                {
                    var newbuffer = new byte[value];
                    if (_hb != null) System.Buffer.BlockCopy(_hb, 0, newbuffer, 0, Capacity);
                    _hb = newbuffer;
                }
            }
        }
        public int Remaining { get { return Capacity - Position; } }
        public bool HasRemaining { get { return Position < Capacity; } }
        /// <summary>
        /// Only the two-byte short and char methods consult this; single-byte and string methods
        /// ignore it.
        /// </summary>
        protected ByteOrder _order = ByteOrder.BigEndian;
        public ByteOrder Order { get { return _order; } set { _order = value; } }

        public bool HasArray { get { return (_hb != null); } }


        public DataBuffer()
        {

        }

        /// <summary>
        /// Reads the byte at Position and advances by one; throws BufferUnderflowException when
        /// nothing remains.
        /// </summary>
        public byte Get() { return _hb[NextGetIndex()]; }
        /// <summary>
        /// Absolute read with Position unchanged; throws IndexOutOfRangeException outside
        /// 0..Capacity-1.
        /// </summary>
        public byte Get(int index) { return _hb[CheckIndex(index)]; }

        /// <summary>
        /// Copies length bytes starting at Position into dst at offset, then advances Position. The
        /// dst range is checked first (IndexOutOfRangeException) and the unread count second
        /// (BufferUnderflowException), so dst is untouched when either check fails.
        /// </summary>
        public void Get(byte[] dst, int offset, int length)
        {
            CheckBounds(offset, length, dst.Length);
            if (length > Remaining) throw new BufferUnderflowException();
            System.Array.Copy(_hb, Position, dst, offset, length);
            Position += length;
        }

        /// <summary>
        /// Raw access with no bounds check; Bits relies on callers having validated the index
        /// first.
        /// </summary>
        protected byte GetInternal(int i) { return _hb[i]; }

        /// <summary>
        /// Appends at the current end, whatever Position is. Each call regrows the array by one and
        /// copies every existing byte, so the cost grows with the buffer size.
        /// </summary>
        public DataBuffer Put(byte b)
        {
            var idx = Capacity;
            Capacity += 1;
            PutInternal(idx, b);
            return this;
        }

        /// <summary>
        /// Grows by src.Length and copies src into the old end, so the bytes land right after the
        /// previous last byte.
        /// </summary>
        public DataBuffer Put(byte[] src)
        {
            var srcOffset = Capacity;
            Capacity += src.Length;
            PutInternal(src, 0, srcOffset, src.Length);
            return this;
        }

        protected void PutInternal(int i, byte b)
        {
            _hb[i] = b;
        }

        protected void PutInternal(byte[] src, int srcOffset, int dstOffset, int length)
        {
            System.Buffer.BlockCopy(src, srcOffset, _hb, dstOffset, length);
        }


        /// <summary>
        /// Reads two bytes at Position and advances by 2. For bytes 0x01 0x02, big-endian gives
        /// 0x0102 = 258 and little-endian gives 0x0201 = 513.
        /// </summary>
        public Int16 GetInt16() { return DataBuffer.Bits.GetShort(this, this.NextGetIndex(2), this.Order == ByteOrder.BigEndian); }
        /// <summary>
        /// CheckIndex(index, 2) requires both bytes to lie inside the buffer; Position does not
        /// move.
        /// </summary>
        public short GetInt16(int index) { return DataBuffer.Bits.GetShort(this, CheckIndex(index, 2), this.Order == ByteOrder.BigEndian); }

        /// <summary>
        /// Grows by two zero bytes first, then overwrites them at the old end in the current Order.
        /// </summary>
        public DataBuffer PutInt16(Int16 value)
        {
            int idx = this.Capacity;
            this.Capacity += 2;
            DataBuffer.Bits.PutShort(this, idx, value, this.Order == ByteOrder.BigEndian);
            return this;
        }

        /// <summary>
        /// Reads one byte as a char, so results range from 0 to 255; advances by one.
        /// </summary>
        public char GetCharE() { return DataBuffer.Bits.GetCharE(this, this.NextGetIndex(1)); }
        public char GetCharE(int index) { return DataBuffer.Bits.GetCharE(this, CheckIndex(index, 1)); }

        /// <summary>
        /// Scans single bytes from Position to the end and returns the absolute index of the first
        /// match, or -1. Position does not move.
        /// </summary>
        public int GetCharEIndex(char c)
        {
            for (var i = Position; i < Capacity; i++)
            {
                var co = GetCharE(i);
                if (co == c)
                {
                    return i;
                }
            }
            return -1;
        }

        public DataBuffer PutCharE(char value)
        {
            int idx = this.Capacity;
            this.Capacity += 1;
            DataBuffer.Bits.PutCharE(this, idx, value);
            return this;
        }

        /**
         * Char
         * UTF-16
         */
        public char GetChar() { return DataBuffer.Bits.GetChar(this, this.NextGetIndex(2), this.Order == ByteOrder.BigEndian); }
        /// <summary>
        /// Absolute two-byte read in the current Order; Position does not move.
        /// </summary>
        public char GetChar(int index) { return DataBuffer.Bits.GetChar(this, CheckIndex(index, 2), this.Order == ByteOrder.BigEndian); }

        /// <summary>
        /// Steps two bytes at a time from Position, so units are aligned to Position and not to
        /// index 0, and it stops when fewer than two bytes remain. For example, Position 1 and
        /// Capacity 6 examine the units at 1 and 3 only. Returns the absolute index or -1 and
        /// leaves Position alone.
        /// </summary>
        public int GetCharIndex(char c)
        {
            for (var i = Position; i + 1 < Capacity; i += 2)
            {
                var co = GetChar(i);
                if (co == c)
                {
                    return i;
                }
            }
            return -1;
        }

        public DataBuffer PutChar(char value)
        {
            int idx = this.Capacity;
            this.Capacity += 2;
            DataBuffer.Bits.PutChar(this, idx, value, this.Order == ByteOrder.BigEndian);
            return this;
        }

        public string GetAllString() { return GetAllString(Encoding.UTF8); }
        public string GetString() { return GetString(Encoding.UTF8); }
        /// <summary>
        /// Decodes every byte from Position to Capacity as one string and leaves Position at
        /// Capacity, so everything counts as read.
        /// </summary>
        public string GetAllString(Encoding encoding)
        {
            string s;
            if (HasArray)
            {
                // Decodes directly from the backing array without an intermediate copy.
                var array = GetRemaining(Capacity - Position);
                s = encoding.GetString(array.Array, array.Offset, array.Count);
            }
            else
            {
                var bytes = new byte[Capacity - Position];
                this.Get(bytes, 0, bytes.Length);
                s = encoding.GetString(bytes, 0, bytes.Length);
            }
            Position = Capacity;
            return s;
        }
        /// <summary> 
        /// Reads the next null‐terminated string from this buffer 
        /// using the given encoding.  This method reads bytes from the 
        /// buffer starting at its position. It continues reading until 
        /// a null char is found, at which point 
        /// it returns a new string that contains the characters read. 
        /// The buffer's position is then advanced to the end of the 
        /// string or to the end of the buffer if no terminating character 
        /// was found. 
        /// </summary> 
        /// 
        /// <returns> 
        /// A new string 
        /// </returns> 
        public string GetString(Encoding encoding)
        {
            // With nothing left to read, returns an empty string and leaves Position unchanged.
            if (!HasRemaining)
                return string.Empty;

            // Encodings whose WebName begins with "utf-16", such as Encoding.Unicode and
            // Encoding.BigEndianUnicode, end a string with two zero bytes on a two-byte boundary.
            // All other encodings end it with a single zero byte.
            var isUtf16 = encoding.WebName.StartsWith("utf-16", StringComparison.OrdinalIgnoreCase);
            var oldPosition = Position;
            var limit = Capacity;
            int end;
            int i = -1;
            int start;
            string s;

            if (isUtf16)
            {
                // Walks two-byte units from oldPosition. A unit counts as the terminator only when
                // both of its bytes are zero, so 41 00 00 42 at oldPosition 0 holds no terminator:
                // the units are (41,00) and (00,42). When the terminator is found, i holds the
                // index of its first byte.
                var j = oldPosition;
                while (true)
                {
                    var endOfString = Get(j) == 0x00;
                    j++;

                    // Stops when the unit would run past the end, leaving i at -1.
                    if (j >= limit)
                        break;

                    if (!endOfString || Get(j) != 0x00)
                    {
                        j++;

                        if (j >= limit)
                            break;
                    }
                    else
                    {
                        i = j - 1;
                        break;
                    }
                }

                // With no terminator, the string runs to the end, rounded down to an even byte
                // count from oldPosition. For oldPosition 0 and limit 7, i and start become 6, so
                // bytes 0..5 are decoded and the odd trailing byte stays unread.
                if (i < 0)
                    start = i = oldPosition + ((limit - oldPosition) & ~1);
                else if (i + 2 <= limit)
                    start = i + 2;
                else
                    start = i;
            }
            else
            {
                // IndexOf returns an absolute index, searching from Position onward.
                i = IndexOf(0x00);

                // With no zero byte, the rest of the buffer is the string and Position ends at
                // Capacity. Otherwise start skips the one-byte terminator.
                if (i < 0)
                    start = i = limit;
                else
                    start = i + 1;
            }

            // A terminator right at Position gives an empty string, and Position still moves past
            // the terminator so repeated calls make progress. With one odd UTF-16 byte left, start
            // equals oldPosition and Position stays put.
            if (oldPosition == i)
            {
                Position = start;
                return string.Empty;
            }

            // end is exclusive, so the terminator is not decoded.
            end = i;

            if (HasArray)
            {
                var array = GetRemaining(end - oldPosition);
                s = encoding.GetString(array.Array, array.Offset, array.Count);
            }
            else
            {
                var bytes = new byte[end - oldPosition];
                Get(bytes, 0, bytes.Length);
                s = encoding.GetString(bytes, 0, bytes.Length);
            }
            // Moves past the terminator, or to the decoded end when there was no terminator.
            Position = start;
            return s;
        }

        public string GetString(int fieldSize) { return GetString(fieldSize, Encoding.UTF8); }
        /// <summary>
        /// Reads a fixed-width field of fieldSize bytes. The string stops at the first terminator
        /// inside the field, and on success Position always advances by the whole field. For
        /// example, fieldSize 8 over "Hi" followed by six zero bytes in UTF-8 returns "Hi" and
        /// moves Position by 8.
        /// </summary>
        public string GetString(int fieldSize, Encoding encoding)
        {
            if (fieldSize < 0) throw new ArgumentException("fieldSize cannot be negative: " + fieldSize, "fieldSize");
            // A zero size, or nothing left to read, returns an empty string without moving
            // Position.
            if (fieldSize == 0 || !HasRemaining) return string.Empty;

            var isUtf16 = encoding.WebName.StartsWith("utf-16", StringComparison.OrdinalIgnoreCase);
            var oldPosition = Position;
            var limit = Capacity;
            var end = oldPosition + fieldSize;
            // The whole field must fit in the unread bytes; otherwise this throws before Position
            // changes.
            if (limit < end) throw new BufferUnderflowException();

            // Scan for the first null char within the field.
            int i;

            // Checks two-byte units from oldPosition; the terminator needs both bytes of a unit to
            // be zero.
            if (isUtf16)
            {
                for (i = oldPosition; i < end; i += 2)
                {
                    if (this.Get(i) == 0x00 && this.Get(i + 1) == 0x00)
                    {
                        break;
                    }
                }
            }
            else
            {
                for (i = oldPosition; i < end; i++)
                {
                    if (this.Get(i) == 0x00)
                    {
                        break;
                    }
                }
            }
            // stringEnd is the terminator index, or end when the field has none.
            var stringEnd = i;

            // An empty string still consumes the whole field.
            if (oldPosition >= stringEnd)
            {
                Position = end;
                return string.Empty;
            }

            // Decode the content found between the current position and limit, as advanced in the scan loop above. 
            string s;
            if (HasArray)
            {
                var array = GetRemaining(stringEnd - oldPosition);
                s = encoding.GetString(array.Array, array.Offset, array.Count);
            }
            else
            {
                var bytes = new byte[stringEnd - oldPosition];
                Get(bytes, 0, bytes.Length);
                s = encoding.GetString(bytes, 0, bytes.Length);
            }
            // Skips any padding after the terminator so the next read starts at the following
            // field.
            Position = end;
            return s;
        }

        #region PutString
        public DataBuffer PutString(string s) { return PutString(s, Encoding.UTF8); }

        /// <summary>
        /// Writes only the encoded bytes, with no terminator or length prefix, and writes nothing
        /// for null or empty input. GetString(Encoding) stops only at a zero byte or the end, so
        /// strings appended back to back read as one unless the caller writes a separator.
        /// </summary>
        public DataBuffer PutString(string s, Encoding encoding)
        {
            if (string.IsNullOrEmpty(s))
                return this;

            return Put(encoding.GetBytes(s));
        }
        #endregion

        /// <summary> 
        /// Searches forward through the buffer to find the passed byte parameter 
        /// and returns the index of the first byte to contain it. 
        /// </summary> 
        /// <param name="b">The byte to find</param> 
        /// <returns>Index of the byte being searched for, or -1 
        /// if it is not present in the buffer</returns> 
        public int IndexOf(byte b)
        {
            // Scans the unread segment of the backing array directly.
            if (HasArray)
            {
                var rem = GetRemaining();

                for (int i = 0; i < rem.Count; i++)
                {
                    if (rem.Array[i + rem.Offset] == b)
                    {
                        // Converts the offset within the segment into an absolute buffer index.
                        return i + Position;
                    }
                }
            }
            else
            {
                // With no array, Capacity is 0, the loop body never runs and the result is -1.
                var pos = Position;
                for (int i = pos; i < Capacity; i++)
                {
                    if (Get(i) == b)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Wraps the backing array without copying. A later Put, Flip or Clear replaces _hb, and
        /// the segment keeps pointing at the old array. ArraySegment rejects a null array, so
        /// callers check HasArray first.
        /// </summary>
        public ArraySegment<byte> GetRemaining()
        {
            return new ArraySegment<byte>(_hb, Position, Remaining);
        }
        public ArraySegment<byte> GetRemaining(int fieldSize)
        {
            // Throws when fewer than fieldSize bytes remain unread, so the segment never reaches
            // past Capacity.
            if (Remaining < fieldSize) throw new BufferUnderflowException();
            return new ArraySegment<byte>(_hb, Position, fieldSize);
        }

        protected int CheckIndex(int i)
        {
            if ((i < 0) || (i >= Capacity)) throw new IndexOutOfRangeException();
            return i;
        }

        /// <summary>
        /// Written as nb &gt; Capacity - i rather than i + nb &gt; Capacity so the sum cannot
        /// overflow. For Capacity 10, i 9 and nb 2, the test is 2 &gt; 1, so it throws.
        /// </summary>
        protected int CheckIndex(int i, int nb)
        {
            if ((i < 0) || (nb > Capacity - i)) throw new IndexOutOfRangeException();
            return i;
        }
        protected int NextGetIndex()
        {
            // Returns the current Position and then advances it by one.
            if (Position >= Capacity) throw new BufferUnderflowException();
            return Position++;
        }
        protected int NextGetIndex(int nb)
        {
            // Reserves nb bytes by returning the old Position and advancing past them; throws
            // before moving when fewer remain.
            if (Remaining < nb) throw new BufferUnderflowException();
            int p = this.Position;
            Position += nb;
            return p;
        }

        protected static void CheckBounds(int off, int len, int size)
        {
            // ORing the four values sets the sign bit if any of them is negative, including an
            // overflowed off + len, so one comparison covers every case. For off 2, len 3 and size
            // 4, size - (off + len) is -1, so it throws.
            if ((off | len | (off + len) | (size - (off + len))) < 0)
                throw new IndexOutOfRangeException();
        }
        
        /// <summary>
        /// Drops the bytes already read by copying the unread tail into an exact-size new array and
        /// resetting Position to 0. For example, Capacity 10 and Position 4 give a 6-byte array.
        /// When everything has been read, Clear releases the array instead. Indexes taken before
        /// the call shift down by the old Position, and Order is kept.
        /// </summary>
        public void Flip()
        {
            if (Position >= Capacity)
            {
                this.Clear();
            }
            else
            {
                var hb = new byte[Remaining];
                System.Buffer.BlockCopy(_hb, Position, hb, 0, hb.Length);
                _hb = hb;
                Position = 0;
            }
        }

        /// <summary>
        /// Advances by count, capped at Capacity. With flip left true, the buffer is then
        /// compacted, so Position is 0 afterwards. For example, Skip(8) with 5 bytes remaining
        /// reads everything and then clears the buffer.
        /// </summary>
        public void Skip(int count, bool flip = true)
        {
            if (count >= Remaining)
            {
                Position = Capacity;
            }
            else
                Position += count;

            if(flip)
                Flip();
        }

        /// <summary>
        /// Drops the array, so Capacity becomes 0 and HasArray false; Order is kept.
        /// </summary>
        public void Clear()
        {
            Position = 0;
            _hb = null;
        }

        /// <summary>
        /// Byte-level helpers that assemble and split values at an absolute index the caller has
        /// already validated. They read and write through GetInternal and PutInternal, which do no
        /// checking.
        /// </summary>
        private static class Bits
        {
            /// <summary>
            /// Swaps the two bytes, for example 0x1234 becomes 0x3412.
            /// </summary>
            public static short Swap(short x)
            {
                return (short)((x << 8) |
                               ((x >> 8) & 0xff));
            }

            public static char Swap(char x)
            {
                return (char)((x << 8) |
                               ((x >> 8) & 0xff));
            }

            /// <summary>
            /// Byte-swaps each 16-bit half and exchanges the halves, so 0x11223344 becomes
            /// 0x44332211.
            /// </summary>
            public static int Swap(int x)
            {
                return (((int)Swap((short)x) << 16) |
                      ((int)Swap((short)(x >> 16)) & 0xffff));
            }

            /// <summary>
            /// Applies the same idea to a long by swapping its two 32-bit halves.
            /// </summary>
            public static long Swap(long x)
            {
                return (((long)Swap((int)x) << 32) |
                      ((long)Swap((int)(x >> 32)) & 0xffffffffL));
            }

            // -- get/put char --

            private static char MakeCharE(byte b)
            {
                // Maps a byte one-for-one onto char codes 0 to 255.
                return (char)(b & 0xFF);
            }
            private static char MakeChar(byte b1, byte b0)
            {
                // b1 becomes the high byte and b0 the low byte.
                return (char)((b1 << 8) | (b0 & 0xff));
            }

            /// <summary>
            /// Little-endian: the byte at bi is the low byte, so 41 00 gives 'A' (0x0041).
            /// </summary>
            public static char GetCharL(DataBuffer bb, int bi)
            {
                return MakeChar(bb.GetInternal(bi + 1),
                                bb.GetInternal(bi));
            }

            /// <summary>
            /// Big-endian: the byte at bi is the high byte, so 41 00 gives 0x4100.
            /// </summary>
            public static char GetCharB(DataBuffer bb, int bi)
            {
                return MakeChar(bb.GetInternal(bi),
                                bb.GetInternal(bi + 1));
            }

            public static char GetCharE(DataBuffer bb, int bi)
            {
                return MakeCharE(bb.GetInternal(bi));
            }

            public static char GetChar(DataBuffer bb, int bi, bool bigEndian)
            {
                return bigEndian ? GetCharB(bb, bi) : GetCharL(bb, bi);
            }


            /// <summary>
            /// Char1 takes the high byte and Char0 the low byte; the byte cast drops everything
            /// above 8 bits.
            /// </summary>
            private static byte Char1(char x) { return (byte)(x >> 8); }
            private static byte Char0(char x) { return (byte)(x >> 0); }

            /// <summary>
            /// Writes the low byte first, the mirror image of GetCharL.
            /// </summary>
            public static void PutCharL(DataBuffer bb, int bi, char x)
            {
                bb.PutInternal(bi, Char0(x));
                bb.PutInternal(bi + 1, Char1(x));
            }

            public static void PutCharB(DataBuffer bb, int bi, char x)
            {
                bb.PutInternal(bi, Char1(x));
                bb.PutInternal(bi + 1, Char0(x));
            }
            /// <summary>
            /// Keeps only the low byte; the high byte is lost.
            /// </summary>
            public static void PutCharE(DataBuffer bb, int bi, char x)
            {
                bb.PutInternal(bi, Char0(x));
            }

            public static void PutChar(DataBuffer bb, int bi, char x, bool bigEndian)
            {
                if (bigEndian) PutCharB(bb, bi, x); else PutCharL(bb, bi, x);
            }

            // -- get/put short --
            private static short MakeShort(byte b1, byte b0)
            {
                // The cast to short reinterprets the top bit as a sign, so FF FE gives 0xFFFE,
                // which is -2.
                return (short)((b1 << 8) | (b0 & 0xff));
            }

            public static short GetShortL(DataBuffer bb, int bi)
            {
                return MakeShort(bb.GetInternal(bi + 1),
                                 bb.GetInternal(bi));
            }

            public static short GetShortB(DataBuffer bb, int bi)
            {
                return MakeShort(bb.GetInternal(bi),
                                 bb.GetInternal(bi + 1));
            }

            public static short GetShort(DataBuffer bb, int bi, bool bigEndian)
            {
                return bigEndian ? GetShortB(bb, bi) : GetShortL(bb, bi);
            }


            private static byte Short1(short x) { return (byte)(x >> 8); }
            private static byte Short0(short x) { return (byte)(x >> 0); }

            public static void PutShortL(DataBuffer bb, int bi, short x)
            {
                bb.PutInternal(bi, Short0(x));
                bb.PutInternal(bi + 1, Short1(x));
            }

            public static void PutShortB(DataBuffer bb, int bi, short x)
            {
                bb.PutInternal(bi, Short1(x));
                bb.PutInternal(bi + 1, Short0(x));
            }

            public static void PutShort(DataBuffer bb, int bi, short x, bool bigEndian)
            {
                if (bigEndian) PutShortB(bb, bi, x); else PutShortL(bb, bi, x);
            }

            // -- get/put int --
            private static int MakeInt(byte b3, byte b2, byte b1, byte b0)
            {
                // b3 is the most significant byte; shifting a value of 0x80 or more by 24 sets the
                // int's sign bit.
                return (((b3 & 0xff) << 24) |
                        ((b2 & 0xff) << 16) |
                        ((b1 & 0xff) << 8) |
                        ((b0 & 0xff)));
            }

            /// <summary>
            /// The byte at bi + 3 is the most significant, so 04 03 02 01 gives 0x01020304.
            /// </summary>
            public static int GetIntL(DataBuffer bb, int bi)
            {
                return MakeInt(bb.GetInternal(bi + 3),
                               bb.GetInternal(bi + 2),
                               bb.GetInternal(bi + 1),
                               bb.GetInternal(bi));

            }

            public static int GetIntB(DataBuffer bb, int bi)
            {
                return MakeInt(bb.GetInternal(bi),
                               bb.GetInternal(bi + 1),
                               bb.GetInternal(bi + 2),
                               bb.GetInternal(bi + 3));
            }

            public static int GetInt(DataBuffer bb, int bi, bool bigEndian)
            {
                return (bigEndian ? GetIntB(bb, bi) : GetIntL(bb, bi));
            }


            private static byte Int3(int x) { return (byte)(x >> 24); }
            private static byte Int2(int x) { return (byte)(x >> 16); }
            private static byte Int1(int x) { return (byte)(x >> 8); }
            private static byte Int0(int x) { return (byte)(x >> 0); }

            /// <summary>
            /// Writes 0x01020304 as 04 03 02 01 starting at bi.
            /// </summary>
            public static void PutIntL(DataBuffer bb, int bi, int x)
            {
                bb.PutInternal(bi + 3, Int3(x));
                bb.PutInternal(bi + 2, Int2(x));
                bb.PutInternal(bi + 1, Int1(x));
                bb.PutInternal(bi + 0, Int0(x));
            }

            /// <summary>
            /// Writes 0x01020304 as 01 02 03 04 starting at bi.
            /// </summary>
            public static void PutIntB(DataBuffer bb, int bi, int x)
            {
                bb.PutInternal(bi + 0, Int3(x));
                bb.PutInternal(bi + 1, Int2(x));
                bb.PutInternal(bi + 2, Int1(x));
                bb.PutInternal(bi + 3, Int0(x));
            }

            public static void PutInt(DataBuffer bb, int bi, int x, bool bigEndian)
            {
                if (bigEndian) PutIntB(bb, bi, x); else PutIntL(bb, bi, x);
            }

            private static long MakeLong(byte b7, byte b6, byte b5, byte b4,
                                         byte b3, byte b2, byte b1, byte b0)
            {
                // Each byte is widened to long before shifting because C# masks an int shift count
                // to 5 bits, so an int shifted by 56 would move only 24 places.
                return ((((long)b7 & 0xff) << 56) |
                        (((long)b6 & 0xff) << 48) |
                        (((long)b5 & 0xff) << 40) |
                        (((long)b4 & 0xff) << 32) |
                        (((long)b3 & 0xff) << 24) |
                        (((long)b2 & 0xff) << 16) |
                        (((long)b1 & 0xff) << 8) |
                        (((long)b0 & 0xff)));
            }

            /// <summary>
            /// The byte at bi + 7 is the most significant.
            /// </summary>
            public static long GetLongL(DataBuffer bb, int bi)
            {
                return MakeLong(bb.GetInternal(bi + 7),
                                bb.GetInternal(bi + 6),
                                bb.GetInternal(bi + 5),
                                bb.GetInternal(bi + 4),
                                bb.GetInternal(bi + 3),
                                bb.GetInternal(bi + 2),
                                bb.GetInternal(bi + 1),
                                bb.GetInternal(bi));
            }

            /// <summary>
            /// The byte at bi is the most significant.
            /// </summary>
            public static long GetLongB(DataBuffer bb, int bi)
            {
                return MakeLong(bb.GetInternal(bi),
                                bb.GetInternal(bi + 1),
                                bb.GetInternal(bi + 2),
                                bb.GetInternal(bi + 3),
                                bb.GetInternal(bi + 4),
                                bb.GetInternal(bi + 5),
                                bb.GetInternal(bi + 6),
                                bb.GetInternal(bi + 7));
            }
            public static long GetLong(DataBuffer bb, int bi, bool bigEndian)
            {
                return (bigEndian ? GetLongB(bb, bi) : GetLongL(bb, bi));
            }

            private static byte Long7(long x) { return (byte)(x >> 56); }
            private static byte Long6(long x) { return (byte)(x >> 48); }
            private static byte Long5(long x) { return (byte)(x >> 40); }
            private static byte Long4(long x) { return (byte)(x >> 32); }
            private static byte Long3(long x) { return (byte)(x >> 24); }
            private static byte Long2(long x) { return (byte)(x >> 16); }
            private static byte Long1(long x) { return (byte)(x >> 8); }
            private static byte Long0(long x) { return (byte)(x >> 0); }

            public static void PutLongL(DataBuffer bb, int bi, long x)
            {

                bb.PutInternal(bi + 7, Long7(x));
                bb.PutInternal(bi + 6, Long6(x));
                bb.PutInternal(bi + 5, Long5(x));
                bb.PutInternal(bi + 4, Long4(x));
                bb.PutInternal(bi + 3, Long3(x));
                bb.PutInternal(bi + 2, Long2(x));
                bb.PutInternal(bi + 1, Long1(x));
                bb.PutInternal(bi + 0, Long0(x));
            }

            public static void PutLongB(DataBuffer bb, int bi, long x)
            {

                bb.PutInternal(bi + 0, Long7(x));
                bb.PutInternal(bi + 1, Long6(x));
                bb.PutInternal(bi + 2, Long5(x));
                bb.PutInternal(bi + 3, Long4(x));
                bb.PutInternal(bi + 4, Long3(x));
                bb.PutInternal(bi + 5, Long2(x));
                bb.PutInternal(bi + 6, Long1(x));
                bb.PutInternal(bi + 7, Long0(x));

            }

            public static void PutLong(DataBuffer bb, int bi, long x, bool bigEndian)
            {
                if (bigEndian) PutLongB(bb, bi, x); else PutLongL(bb, bi, x);
            }

            // -- get/put float --

            public static float GetFloatL(DataBuffer bb, int bi)
            {
                // Floats are stored as their 32-bit pattern, read through the int helpers in the
                // chosen order.
                return Int32BitsToSingle(GetIntL(bb, bi));
            }

            public static float GetFloatB(DataBuffer bb, int bi)
            {
                return Int32BitsToSingle(GetIntB(bb, bi));
            }

            public static float GetFloat(DataBuffer bb, int bi, bool bigEndian)
            {
                return (bigEndian ? GetFloatB(bb, bi) : GetFloatL(bb, bi));
            }

            public static void PutFloatL(DataBuffer bb, int bi, float x)
            {
                PutIntL(bb, bi, SingleToInt32Bits(x));
            }

            public static void PutFloatB(DataBuffer bb, int bi, float x)
            {
                PutIntB(bb, bi, SingleToInt32Bits(x));
            }


            public static void PutFloat(DataBuffer bb, int bi, float x, bool bigEndian)
            {
                if (bigEndian) PutFloatB(bb, bi, x); else PutFloatL(bb, bi, x);
            }

            // -- get/put double --
            public static double GetDoubleL(DataBuffer bb, int bi)
            {
                // Doubles are stored as their 64-bit pattern through the long helpers.
                return BitConverter.Int64BitsToDouble(GetLongL(bb, bi));
            }

            public static double GetDoubleB(DataBuffer bb, int bi)
            {
                return BitConverter.Int64BitsToDouble(GetLongB(bb, bi));
            }

            public static double GetDouble(DataBuffer bb, int bi, bool bigEndian)
            {
                return (bigEndian ? GetDoubleB(bb, bi) : GetDoubleL(bb, bi));
            }

            public static void PutDoubleL(DataBuffer bb, int bi, double x)
            {
                PutLongL(bb, bi, BitConverter.DoubleToInt64Bits(x));
            }

            public static void PutDoubleB(DataBuffer bb, int bi, double x)
            {
                PutLongB(bb, bi, BitConverter.DoubleToInt64Bits(x));
            }

            public static void PutDouble(DataBuffer bb, int bi, double x, bool bigEndian)
            {
                if (bigEndian) PutDoubleB(bb, bi, x); else PutDoubleL(bb, bi, x);
            }

            private static int SingleToInt32Bits(Single f)
            {
                // GetBytes and ToInt32 both use the platform's byte order, so the round trip
                // returns the float's bit pattern whatever the platform; for example, 1.0f gives
                // 0x3F800000. The L and B writers then fix the stored byte order.
                var d = BitConverter.GetBytes(f);
                return BitConverter.ToInt32(d, 0);
            }

            private static Single Int32BitsToSingle(int i)
            {
                // The reverse of SingleToInt32Bits: it turns a 32-bit pattern back into a float
                // using the platform's byte order both ways.
                byte[] d = BitConverter.GetBytes(i);
                return BitConverter.ToSingle(d, 0);
            }
        }
    }
}
