/*
 * Stores the install referrer and hands it out once. Both save paths end in Save, which reads a
 * "referrer" parameter from the query string it is given and stores it URL-decoded.
 * SaveFromDataString first pulls that string out of a link's own "referrer" parameter.
 * GetAndRemove returns the stored value and deletes it, so a second call returns null.
 */
using Android.Content;
using System.Collections.Generic;
using Core.Http;

namespace BRITEVEX.Android
{
	/*!
	 * This util class helps to save and retrieve install-referrer data by SharedPreferences.
	 */
	public class InstallReferrerUtil
	{
		private const string SharedPreferencesKey = "InstallReferrerSharedPreferencesKey";
		private const string ReferrerKey = "ReferrerKey";

		public static void SaveFromDataString(Context context, string link)
		{
            const string refKey = "referrer";

            string referrer;
			// A missing parameter leaves referrer null; ParseQueryString returns an empty
			// dictionary for null, so nothing is saved.
			UriUtil.ParseQueryString(link).TryGetValue(refKey, out referrer);

			Save(context, referrer);
		}

        public static void Save(Context context, string referrer)
		{
			const string refKey = "referrer";
			string actualReferrer;

            Dictionary<string, string> dictionary = UriUtil.ParseQueryString(referrer);

            // Keys are lower-cased by the parser, so "Referrer=" also matches. The value is
            // decoded twice, once by the parser and once by Decode: "referrer=a%2520b" becomes
            // "a%20b" and is stored as "a b".
            if (dictionary.TryGetValue(refKey, out actualReferrer) && !string.IsNullOrEmpty(actualReferrer))
			{
                var editor = context.GetSharedPreferences(SharedPreferencesKey, FileCreationMode.Private).Edit();

				editor.PutString(ReferrerKey, UriUtil.Decode(actualReferrer));
				// Commit writes to disk synchronously before returning.
				editor.Commit();
			}
		}

		public static string GetAndRemove(Context context)
		{
			var sharedPreferences = context.GetSharedPreferences(SharedPreferencesKey, FileCreationMode.Private);
			string referrer = null;

			if (sharedPreferences.Contains(ReferrerKey))
			{
				referrer = sharedPreferences.GetString(ReferrerKey, null);
				// Apply updates the in-memory preferences at once and writes to disk in the
				// background, so the value is gone for any later read.
				sharedPreferences.Edit().Remove(ReferrerKey).Apply();
			}

			return referrer;
		}
	}
}
