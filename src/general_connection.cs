/*
 * Base for the serial and TCP byte-stream links; by default Dispose and Write do nothing, Read
 * returns null and IsConnected returns false until a subclass overrides them.
 */
using System;
using System.Collections.Generic;
namespace brivalio
{
    abstract class general_connection : IDisposable
    {
        public general_connection()
        {
        }
        public virtual void Dispose()
        {
        }
        public virtual List<byte> Read()
        {
            return null;
        }
        public virtual void Write(List<byte> data)
        {
        }
        public virtual bool IsConnected()
        {
            return false;
        }
    }
}
