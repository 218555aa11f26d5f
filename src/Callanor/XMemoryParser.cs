/*
 * Reads structs of type T straight out of a byte buffer by pointer arithmetic. The array
 * constructor pins a managed array for the parser's lifetime, while the pointer constructor uses
 * memory the caller supplies and must keep alive.
 */
using System;
using System.Runtime.InteropServices;

namespace Callanor
{
    public class XMemoryParser<T>
    {
        private readonly byte[] SourceBytes;        //需要解析的byte[]数组
        private readonly GCHandle SourceBytesHandle;//gc句柄
        private readonly IntPtr   SourceBytesPtr;   //内存指针
        private readonly int      MaxCount;         //byte[]里面的数据,可以转换结构体数量

        public XMemoryParser(byte[] bytes, int maxCount)
        {
            SourceBytes       = bytes;
            MaxCount          = maxCount;
            SourceBytesHandle = GCHandle.Alloc(SourceBytes, GCHandleType.Pinned);
            SourceBytesPtr    = SourceBytesHandle.AddrOfPinnedObject();
        }

        public XMemoryParser(IntPtr bytesPtr, int maxCount)
        {
            MaxCount       = maxCount;
            SourceBytesPtr = bytesPtr;
        }

        /// <summary>
        /// Only the array constructor allocates a handle, so the pinned array is released when the
        /// parser is finalized; a pointer from the caller is never freed here.
        /// </summary>
        ~XMemoryParser()
        {
            if (SourceBytesHandle.IsAllocated)
            {
                SourceBytesHandle.Free();
            }
        }

        public T this[int index]
        {
            get
            {
                // The element index times the marshaled size of T gives the offset: with a 12-byte
                // T, index 3 reads from byte 36.
                var startIndex = SourceBytesPtr.ToInt64() + (long) Marshal.SizeOf(typeof(T)) * index;
                return (T) Marshal.PtrToStructure((IntPtr) startIndex, typeof(T));
            }
        }
    }
}
