/*
 * Google Play flavour of the Android device info. It reports fixed client types, the Google server
 * platform, the "Android" platform name, the Google Play payment method and the "Google" vendor.
 * Its config prefixes are "Google" followed by the base class's prefixes.
 */
using Android.App;
using BRITEVEX.Android.Common;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Server.Model;
using System.Linq;

namespace BRITEVEX.Android
{
	public class GoogleDeviceInfo : AndroidDeviceInfo
	{
		public GoogleDeviceInfo(Activity activity)
			: base(activity)
		{
		}

		public override ClientType StandaloneClientType
		{
			get { return ClientType.AndroidGooglePlayVDS; }
		}

		public override ClientType SocialNetworkClientType
		{
			get { return ClientType.AndroidGooglePlayFbVDS; }
		}

		public override ServerPlatformType ServerPlatformType
		{
			get { return ServerPlatformType.Google; }
		}

		public override string ServerPlatformName
		{
			get { return "Android"; }
		}

		public override string[] PlatformConfigPrefixes
		{
			// Builds a new array on every get, with "Google" first; a base list of {"X"} gives
			// {"Google", "X"}.
			get { return new[]
			{
				"Google"
			}.Concat(base.PlatformConfigPrefixes).ToArray(); }
		}

		public override PaymentMethods PaymentMethod
		{
			get { return PaymentMethods.GooglePlay_VDS; }
		}

		public override string VendorType
		{
			get { return "Google"; }
		}
	}
}
