using System;

namespace SelreLix.Core.Buffer
{
    public class BufferUnderflowException : Exception
    {
        public BufferUnderflowException() : base("Buffer underflow") { }
    }
}
