namespace BRITEVEX.Android.Common.AppsFlyer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Com.Appsflyer;
    using SF.Common.Logging;
    using XLog;

    /// <summary>
    /// <para> Implementation of <see cref="IAppsFlyerConversionListener"/>. </para>
    /// </summary>
    public class AppsFlyerConversionListener : Java.Lang.Object, IAppsFlyerConversionListener
    {
        /// <summary>
        /// <para> Instance of <see cref="Logger"/>. </para>
        /// </summary>
        private static readonly Logger Log = LogManager.Default.GetLogger(nameof(AppsFlyerConversionListener));

        /// <summary>
        /// <para> This is to register an AppsFlyer subscriber for user attribution data. </para>
        /// </summary>
        /// <param name="paramMap"> An object containing the attribution data. </param>
        public void OnAppOpenAttribution(IDictionary<string, string> paramMap)
        {
            // Each entry is written as "key = value" and joined with ", ". For example, entries
            // a=1 and b=2 log "a = 1, b = 2". A null map makes Select throw inside this SDK
            // callback.
            Log.Info(nameof(OnAppOpenAttribution) + "(paramMap = {0})", string.Join(", ", paramMap.Select(p => string.Format("{0} = {1}", p.Key, p.Value))));
        }

        /// <summary>
        /// <para> This method gets triggered if there's a problem with retrieving the attribution data. </para>
        /// </summary>
        /// <param name="paramString"> A string containing the error. </param>
        public void OnAttributionFailure(string paramString)
        {
            // The error text is logged at Info level and nothing else reacts to the failure.
            Log.Info(nameof(OnAttributionFailure) + "(paramString = {0})", paramString);
        }

        /// <summary>
        /// <para> This method gets triggered when the "Conversion data" report is successfully received from the AppsFlyer
        /// server. The report is returned in the form of a MAP object that should be cast into a dictionary. </para>
        /// </summary>
        /// <param name="paramMap"> A string containing the conversion data report. </param>
        public void OnInstallConversionDataLoaded(IDictionary<string, string> paramMap)
        {
            // Same format as OnAppOpenAttribution. The conversion data is only logged, never
            // stored or forwarded.
            Log.Info(nameof(OnInstallConversionDataLoaded) + "(paramMap = {0})", string.Join(", ", paramMap.Select(p => string.Format("{0} = {1}", p.Key, p.Value))));
        }

        /// <summary>
        /// <para> This method gets triggered when there is an error returning the "Conversion data" report. </para>
        /// </summary>
        /// <param name="paramString"> A string containing the error. </param>
        public void OnInstallConversionFailure(string paramString)
        {
            // The error is only logged at Info level. No retry or other handling follows.
            Log.Info(nameof(OnInstallConversionFailure) + "(paramString = {0})", paramString);
        }
    }
}
