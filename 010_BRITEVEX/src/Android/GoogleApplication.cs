using System;
using Android.App;
using Android.Runtime;
using BRITEVEX.Android.Common;

namespace BRITEVEX.Android
{
	[Application]
	public class GoogleApplication : MainApplication
	{
		public GoogleApplication(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}
	}
}
