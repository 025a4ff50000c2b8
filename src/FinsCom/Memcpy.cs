/*
 * Converts between byte arrays and marshaled structs through a temporary unmanaged buffer; Fins
 * uses it for every block it reads or writes.
 */
using System;
using System.Runtime.InteropServices;

namespace FinsCom
{
    class Memcpy
    {
        public static object ByteToStruct(byte[] bytes, Type type)
        {
            int size = Marshal.SizeOf(type);

            // Input that is too short returns null; bytes past the struct size are ignored.
            if (size > bytes.Length)
			{
				return null;
			}

            IntPtr structPtr = Marshal.AllocHGlobal(size);

            Marshal.Copy(bytes, 0, structPtr, size);

            object obj = Marshal.PtrToStructure(structPtr, type);

            Marshal.FreeHGlobal(structPtr);

            return obj;
        }

        /// <summary>
        /// size must be at least the struct's marshaled size; Fins passes exactly that size.
        /// </summary>
        public static byte[] StructToBytes(object structObj, int size)
        {
            byte[] bytes = new byte[size];

            IntPtr structPtr = Marshal.AllocHGlobal(size);

            Marshal.StructureToPtr(structObj, structPtr, false);

            Marshal.Copy(structPtr, bytes, 0, size);

            Marshal.FreeHGlobal(structPtr);

            return bytes;
        }
    }
}
