/*
 * Tells the Android runtime which managed types stand for classes in four Java packages.
 * RegisterPackages gives TypeManager the package names and, in the same order, one lookup delegate
 * per package. When a class from one of those packages is needed, its delegate builds that
 * package's table of "javaName:managedName" entries on first use and keeps it in a static field.
 * It then passes the table and the class name to Lookup, which turns the matched managed name into
 * a Type.
 */
using System;
using System.Linq;
using Android.Runtime;

namespace Java.Interop {
	/// <summary>
	///   <para>This class is used internally by Xamarin.Android to map Android Package Names to
	/// the assemblies that contain the Java to C# bindings for those packages.</para>
	/// </summary>
	internal class __TypeRegistrations  {

	
		public static void RegisterPackages () {
			// The two arrays are paired by index, so a new package needs its name and its delegate
			// at the same position.
			TypeManager.RegisterPackages (new string[]{
				"com/galmeria",
				"com/galmeria/asyncs/optout",
				"com/galmeria/push/notificationbuilder",
				"com/galmeria/utils"
			}, new Converter<string, Type>[]{
				lookup_com_galmeria_package,
				lookup_com_galmeria_asyncs_optout_package,
				lookup_com_galmeria_push_notificationbuilder_package,
				lookup_com_galmeria_utils_package
			});
		}

		private static Type Lookup (string[] mappings, string javaType)
		{
			String raw = TypeManager.LookupTypeMapping (mappings, javaType);
			// A class with no entry in the table returns null here instead of reaching
			// Type.GetType.
			if (raw == null)
				return null;
			return Type.GetType (raw);
		}

		private static Type lookup_com_galmeria_package (string klass)
		{
			// The table is created on the first lookup for this package and reused on every later
			// call.
			if (package_com_galmeria_mappings == null) {
				package_com_galmeria_mappings = new string[] {
					"com/galmeria/Galmeria:Com.Galmeria.GalmeriaService",
					"com/galmeria/Galmeria$OptOutValues:Com.Galmeria.GalmeriaService/OptOutValues"
				};
			}
			return Lookup (package_com_galmeria_mappings, klass);
		}

		private static string[] package_com_galmeria_mappings;

		private static Type lookup_com_galmeria_asyncs_optout_package (string klass)
		{
			if (package_com_galmeria_asyncs_optout_mappings == null) {
				package_com_galmeria_asyncs_optout_mappings = new string[] {
					"com/galmeria/asyncs/optout/OptOut:Com.Galmeria.Asyncs.Optout.OptOutAsync"
				};
			}
			return Lookup (package_com_galmeria_asyncs_optout_mappings, klass);
		}

		private static string[] package_com_galmeria_asyncs_optout_mappings;

		private static Type lookup_com_galmeria_push_notificationbuilder_package (string klass)
		{
			if (package_com_galmeria_push_notificationbuilder_mappings == null) {
				package_com_galmeria_push_notificationbuilder_mappings = new string[] {
					"com/galmeria/push/notificationbuilder/NotificationBuilder:Com.Galmeria.Push.Notificationbuilder.GalmeriaNotificationBuilder",
					"com/galmeria/push/notificationbuilder/NotificationBuilder$PushStyle:Com.Galmeria.Push.Notificationbuilder.GalmeriaNotificationBuilder/PushStyle"
				};
			}
			return Lookup (package_com_galmeria_push_notificationbuilder_mappings, klass);
		}

		private static string[] package_com_galmeria_push_notificationbuilder_mappings;

		private static Type lookup_com_galmeria_utils_package (string klass)
		{
			if (package_com_galmeria_utils_mappings == null) {
				package_com_galmeria_utils_mappings = new string[] {
					"com/galmeria/utils/Utils:Com.Galmeria.Utils.GalmeriaUtils"
				};
			}
			return Lookup (package_com_galmeria_utils_mappings, klass);
		}

		private static string[] package_com_galmeria_utils_mappings;
	}
}
