using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Evtero.ezXml
{
    /// <summary>
    /// Sequential layout mirrors the native struct field order; reordering or adding fields breaks
    /// every pointer read from native code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct ezxml
    {
        public char* name; // tag name
        public byte** attr; // tag attributes { name, value, name, value, ..., NULL }
        public char* txt; // tag character content, empty string if none
        public UInt32 off; // tag offset from start of root tag parent
        public ezxml* next; // next tag with same name in this section at this depth
        public ezxml* sibling; // next tag with different name in same section and depth
        public ezxml* ordered; // next tag, same section and depth, in original order
        public ezxml* child; // head of sub tag list, NULL if none
        public ezxml* parent; // parent tag, NULL if current tag is root tag
        public Int16 flags;

        /// <summary>
        /// Builds a new dictionary on each access from the native attribute array.
        /// </summary>
        public Dictionary<string, string> Attributes
        {
            get
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>();
                // The array alternates name and value and ends with a null name, so the index
                // advances by two per loop and stops only at that null.
                for (int i = 0; attr[i] != null;  )
                {
                    byte* attrName = attr[i++];
                    string attrNameStr = System.Runtime.InteropServices.Marshal.PtrToStringAnsi((IntPtr)attrName);
                    byte* attrValue = attr[i++];
                    string attrValueStr = System.Runtime.InteropServices.Marshal.PtrToStringAnsi((IntPtr)attrValue);

                    // A repeated attribute name keeps the last value instead of throwing.
                    attributes[attrNameStr] = attrValueStr;
                }
                return attributes;
            }
        }
    }

    /// <summary>
    /// P/Invoke entry points into the native ezxml library; pointers returned refer to native
    /// memory that stays valid only until ezxml_free on the root. ezxml keeps the name, text and
    /// attribute pointers it is given, so they are passed as bytes that the caller keeps pinned.
    /// </summary>
    public class NativeMethods
    {
        const string libPath = "libezXml.so";

        [DllImport(libPath, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe ezxml* ezxml_parse_str(byte* s, uint len);

        [DllImport(libPath, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe ezxml* ezxml_child(ezxml* xml, [MarshalAs(UnmanagedType.LPStr), In] string name);

        [DllImport(libPath, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe ezxml* ezxml_idx(ezxml* xml, int idx);

        [DllImport(libPath, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe IntPtr ezxml_attr(ezxml* xml, [MarshalAs(UnmanagedType.LPStr), In] string attr);
        
        [DllImport(libPath, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe char* ezxml_toxml(ezxml* xml);
        
        [DllImport(libPath, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe char** ezxml_pi(ezxml* xml, [MarshalAs(UnmanagedType.LPStr), In] string target);
        
        [DllImport(libPath, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void ezxml_free(ezxml* xml);
        
        [DllImport(libPath, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe char* ezxml_error(ezxml* xml);
        
        [DllImport(libPath, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe ezxml* ezxml_new([MarshalAs(UnmanagedType.LPArray), In] byte[] name);
        
        [DllImport(libPath, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe ezxml* ezxml_add_child(ezxml* xml, [MarshalAs(UnmanagedType.LPArray), In] byte[] name, UInt32 off);
        
        [DllImport(libPath, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe ezxml* ezxml_set_txt(ezxml* xml, [MarshalAs(UnmanagedType.LPArray), In] byte[] txt);
        
        [DllImport(libPath, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe ezxml* ezxml_set_attr(ezxml* xml, [MarshalAs(UnmanagedType.LPArray), In] byte[] name, [MarshalAs(UnmanagedType.LPArray), In] byte[] value);
        
        [DllImport(libPath, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe ezxml* ezxml_set_flag(ezxml* xml, short flag);
        
        [DllImport(libPath, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe ezxml* ezxml_cut(ezxml* xml);
        
        [DllImport(libPath, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe ezxml* ezxml_insert(ezxml* xml, ezxml* dest, UInt32 off);

        /// <summary>
        /// Overloads taking IntPtr pass native-width integers where the C signature uses a size
        /// type.
        /// </summary>
        [DllImport(libPath, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe ezxml* ezxml_parse_str(IntPtr s, IntPtr len);

        [DllImport(libPath, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe ezxml* ezxml_add_child(ezxml* xml, [MarshalAs(UnmanagedType.LPArray), In] byte[] name, IntPtr off);

        [DllImport(libPath, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe ezxml* ezxml_insert(ezxml* xml, ezxml* dest, IntPtr off);
    }
}
