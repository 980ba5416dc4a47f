/*
 * Builds and caches, per interface mask, arrays of equality delegates that Joint and Joint2 use in
 * Equals. Each interface present in the mask contributes one delegate that compares that feature's
 * state on two instances, and the delegates are added in a fixed order. Both caches are static and
 * guarded by locks on themselves, so every factory instance and every thread shares one array per
 * mask.
 */
using System.Collections.Generic;
using Evtero.Utils;

namespace Evtero.Graphics
{
    public class JointEffectComparersFactory
    {
        /// <summary>
        /// Joint2 reads its comparers through this instance. Because the dictionaries are static,
        /// any other instance would see the same caches.
        /// </summary>
        public static JointEffectComparersFactory DefaultFactory = new JointEffectComparersFactory();
        /// <summary>
        /// The key is the implemented interface mask; the value is the comparer array built for
        /// that mask.
        /// </summary>
        private static readonly Dictionary<int, System.Func<Joint, Joint, bool>[]> Dict1 = new Dictionary<int, System.Func<Joint, Joint, bool>[]>();
        private static readonly Dictionary<int, System.Func<Joint2, Joint2, bool>[]> Dict2 = new Dictionary<int, System.Func<Joint2, Joint2, bool>[]>();

        public System.Func<Joint, Joint, bool>[] GetJointComparers(int implementedInterfaceMask)
        {
            // Lookup and insertion happen under one lock, so two threads asking for the same new
            // mask cannot both add it.
            lock (Dict1)
            {
                System.Func<Joint, Joint, bool>[] ret;
                Dict1.TryGetValue(implementedInterfaceMask, out ret);
                if (ret == null)
                {
                    // The length equals the number of bits in the mask, one slot per feature.
                    // Example: a mask with the ColorOffset and Hue bits yields two slots, filled
                    // in the order [color, hue].
                    ret = new System.Func<Joint, Joint, bool>[MathHelper.BitsCount(implementedInterfaceMask)];
                    int counter = 0;
                    if ((Mask.InterfaceMask & implementedInterfaceMask) != 0)
                    {
                        // Always returns false, so two Joint instances whose mask includes Mask
                        // never compare equal.
                        ret[counter++] = (ef1, ef2) => false;
                    }
                    if ((ColorOffset.InterfaceMask & implementedInterfaceMask) != 0)
                    {
                        // Compares the stored offset colors with ColorF.Equals.
                        ret[counter++] = (ef1, ef2) => ef1._color.Equals(ef2._color);
                    }
                    if ((Brightness.InterfaceMask & implementedInterfaceMask) != 0)
                    {
                        // Floats are compared exactly, with no tolerance, so 1.0f and 1.0000001f
                        // count as different.
                        ret[counter++] = (ef1, ef2) => ef1.BrightnessFactor == ef2.BrightnessFactor;
                    }
                    if ((Contrast.InterfaceMask & implementedInterfaceMask) != 0)
                    {
                        ret[counter++] = (ef1, ef2) => ef1.ContrastScale == ef2.ContrastScale;
                    }
                    if ((Saturation.InterfaceMask & implementedInterfaceMask) != 0)
                    {
                        ret[counter++] = (ef1, ef2) => ef1.SaturationScale == ef2.SaturationScale;
                    }
                    if ((Hue.InterfaceMask & implementedInterfaceMask) != 0)
                    {
                        ret[counter++] = (ef1, ef2) => ef1.HueAngle == ef2.HueAngle;
                    }
                    if ((VertexColor.InterfaceMask & implementedInterfaceMask) != 0)
                    {
                        ret[counter++] = (ef1, ef2) => ef1.TextureFunction == ef2.TextureFunction;
                    }
                    if ((YuvConversion.InterfaceMask & implementedInterfaceMask) != 0)
                    {
                        // Compares the U textures by reference identity, not by content.
                        ret[counter++] = (ef1,ef2)=>ReferenceEquals(ef1.U, ef2.U);
                    }
                    if ((MultiTexture.InterfaceMask & implementedInterfaceMask) != 0)
                    {
                        // No increment here, because this is the last slot written.
                        ret[counter] = (ef1, ef2) => false;
                    }

                    // Stored once; every later call for this mask returns this same array
                    // instance, so callers must not modify it.
                    Dict1.Add(implementedInterfaceMask, ret);
                }
                return ret;
            }
        }

        public System.Func<Joint2, Joint2, bool>[] GetJoint2Comparers(int implementedInterfaceMask)
        {
            lock (Dict2)
            {
                System.Func<Joint2, Joint2, bool>[] ret;
                Dict2.TryGetValue(implementedInterfaceMask, out ret);
                if (ret == null)
                {
                    ret = new System.Func<Joint2, Joint2, bool>[MathHelper.BitsCount(implementedInterfaceMask)];
                    int counter = 0;
                    // Always returns false, so Joint2 instances whose mask includes MultiMask
                    // never compare equal.
                    if ((MultiMask.InterfaceMask & implementedInterfaceMask) != 0)
                    {
                        ret[counter++] = (ef1, ef2) => false;
                    }
                    if ((ColorOffset.InterfaceMask & implementedInterfaceMask) != 0)
                    {
                        ret[counter++] = (ef1, ef2) => ef1._color.Equals(ef2._color);
                    }
                    if ((Brightness.InterfaceMask & implementedInterfaceMask) != 0)
                    {
                        ret[counter++] = (ef1, ef2) => ef1.BrightnessFactor == ef2.BrightnessFactor;
                    }
                    if ((Contrast.InterfaceMask & implementedInterfaceMask) != 0)
                    {
                        ret[counter++] = (ef1, ef2) => ef1.ContrastScale == ef2.ContrastScale;
                    }
                    if ((Saturation.InterfaceMask & implementedInterfaceMask) != 0)
                    {
                        ret[counter++] = (ef1, ef2) => ef1.SaturationScale == ef2.SaturationScale;
                    }
                    if ((Hue.InterfaceMask & implementedInterfaceMask) != 0)
                    {
                        ret[counter++] = (ef1, ef2) => ef1.HueAngle == ef2.HueAngle;
                    }
                    if ((VertexColor.InterfaceMask & implementedInterfaceMask) != 0)
                    {
                        ret[counter++] = (ef1, ef2) => ef1.TextureFunction == ef2.TextureFunction;
                    }
                    if ((YuvConversion.InterfaceMask & implementedInterfaceMask) != 0)
                    {
                        // The last slot written, hence no increment.
                        ret[counter] = (ef1, ef2) => ReferenceEquals(ef1.U, ef2.U);
                    }


                    Dict2.Add(implementedInterfaceMask, ret);
                }
                return ret;
            }
        }
    }
}
