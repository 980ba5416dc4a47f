/*
 * Thin view over a native ezxml node that owns nothing and is valid only while its document lives.
 * Navigation follows the child pointer, then ordered for all children in document order or next
 * for siblings that share a name. Edits call ezxml to insert, cut or set attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

using Evtero.ezXml;

namespace Evtero.Xml
{
    public class XmlNode
    {
        private readonly unsafe ezxml* _node;
        
        internal unsafe XmlNode(ezxml* node)
        {
            _node = node;
        }

        public unsafe XmlNode(string name)
        {
            // The name is passed as zero-terminated UTF-8 bytes kept pinned for the native node.
            _node = NativeMethods.ezxml_new(ConvertStringToByte(name));
        }
             
        /// <summary>
        /// Returns null when the native name is unset. Text and Attribute rely on PtrToStringAnsi,
        /// which also gives null for a zero pointer.
        /// </summary>
        public unsafe string Name
        {
            get
            {
                if (_node->name == null)
                {
                   return null; 
                }
                return Marshal.PtrToStringAnsi((IntPtr) _node->name);
            }
        }

        public unsafe string Text
        {
            get { return Marshal.PtrToStringAnsi((IntPtr)_node->txt); }
        }

        public unsafe string Attribute(string name)
        {
            return Marshal.PtrToStringAnsi(NativeMethods.ezxml_attr(_node, name));
           }

        /// <summary>
        /// Depth-first search that includes this node itself when its name matches, and returns
        /// matches in document order.
        /// </summary>
        public unsafe IEnumerable<XmlNode> Descendants(string name)
        {
            var result = new List<XmlNode>();
            FillDescendantsInternal(_node, result, name);
            return result;
        }

        private static unsafe void FillDescendantsInternal(ezxml* node, List<XmlNode> result, string name)
        {
            var n = new XmlNode(node);
           if (n.Name == name)
            {
               result.Add(n);
            }
            for (ezxml* child = node->child; child != null; child = child->ordered)
            {
                FillDescendantsInternal(child, result, name);
            }
        }

        public unsafe IEnumerable<XmlNode> Elements()
        {
            var result = new List<XmlNode>();
            for (ezxml* child = _node->child; child != null; child = child->ordered)
            {
                result.Add(new XmlNode(child));
            }
            return result;
        }

        /// <summary>
        /// Starts from the first child with the name and follows next, so only same-named children
        /// are returned.
        /// </summary>
        public unsafe IEnumerable<XmlNode> Elements(string name)
        {
            var result = new List<XmlNode>();
            for (ezxml* child = NativeMethods.ezxml_child(_node, name); child != null; child = child->next)
            {
                result.Add(new XmlNode(child));
            }
            return result;
        }

        public unsafe XmlNode Element(string name)
        {
            ezxml* child = NativeMethods.ezxml_child(_node, name);
            if (child != null)
            {
                return new XmlNode(child);
            }
            return null;
        }

        /// <summary>
        /// Positions past the end are clamped to the child count. The loop leaves the offset of the
        /// child just before the position, or 0 for position 0. For example, children at offsets 5,
        /// 12 and 20 with position 2 give 12, which ezxml_insert uses to order the new child.
        /// </summary>
        public unsafe void InsertChild(XmlNode node, uint position)
        {
            var totalLength = 0u;
            var childrens = Elements().ToList();
            if (position > childrens.Count)
            {
                position = (uint)childrens.Count;
            }
            for (int i = 0; i < position; i++)
            {
                totalLength = childrens[i]._node->off;
            }
            NativeMethods.ezxml_insert(node._node, _node, totalLength);
        }

        public unsafe void AddAtrribute(string name, string value)
        {
            NativeMethods.ezxml_set_attr(_node, ConvertStringToByte(name), ConvertStringToByte(value));
        }

        /// <summary>
        /// Cuts the first child whose name equals the given node's name, which need not be that
        /// node.
        /// </summary>
        public unsafe void Remove(XmlNode node)
        {
            ezxml* child = NativeMethods.ezxml_child(_node, node.Name);
            if (child != null)
            {
                NativeMethods.ezxml_cut(child);
            }
        }

        public unsafe void Remove(string nodeName)
        {
            ezxml* child = NativeMethods.ezxml_child(_node, nodeName);
            if (child != null)
            {
                NativeMethods.ezxml_cut(child);
            }
        }

        /// <summary>
        /// One extra byte is left zero as the string terminator.
        /// </summary>
        private byte[] ConvertStringToByte(string data)
        {
            var bytes = new byte[Encoding.UTF8.GetByteCount(data) + 1];
            Encoding.UTF8.GetBytes(data, 0, data.Length, bytes, 0);
            GCHandle.Alloc(bytes, GCHandleType.Pinned);
            return bytes;
        }

    }
}
