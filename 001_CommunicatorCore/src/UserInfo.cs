/*
 * Plain data holders. UserInfo gathers account, session, device, platform and login identifiers
 * with the display size and coordinate system, mostly as public fields. ColorSubstitute wraps a
 * 32-bit color value and gives it value equality.
 */
using System;
using Evtero;
using Evtero.Graphics;
using Evtero.Platform;

namespace Communicator.Core
{
    public class UserInfo
    {

        public string userDbId;

        public String userSnId;

        public String mail;

        public String firstName;

        public String lastName;

        public String clientVersion;

        public int level;

        public double balance;

        public double experience;

        public LoginMode loginMode;

        public string sessionId { get; set; }

        public String deviceId;

        public String deviceName;

        public int clientTypeId;

        public int platformId;

        public String platformType;

        public String loginRequestUdid;

        public String loginRequestGuid;

        public String loginRequestOuid;

        public String loginRequestAdvertiserId;

        public String loginRequestAndroidId;

        public String loginRequestVendorId;
        
        public SizeSubstitute graphicDisplaySize{get;set;}

        public RectangleSubstitute graphicCoordinateSystem {get;set;}
        
    }

   public class ColorSubstitute
    {
        public UInt32 Color { get; set; }

        protected bool Equals(ColorSubstitute other)
        {
            // Compares only Color, and is reached only after the null, identity and type checks
            // below.
            return Color==other.Color;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact runtime types must match, so a subclass instance never equals a base
            // instance, even with the same Color.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((ColorSubstitute) obj);
        }

        public override int GetHashCode()
        {
            // Reinterprets the color bits as an int, which keeps equal colors at equal hashes; in
            // the default unchecked context 0xFFFFFFFF gives -1.
            return (int) Color;
        }
    }
}
