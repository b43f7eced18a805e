/*
 * Stand-in for the licensing component whose info object the evaluation note (trialForm) reads.
 * It always reports the product unregistered and refuses every key; the days left come from the
 * trial start it keeps per product in the registry, written on first use.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace Licensing
{
    public class TrialInfo
    {
        public const int TrialDays = 30;
        private const string TrialsKey = @"Software\Sample Vendor\Trials\";
        private readonly DateTime trialStart;

        public TrialInfo(string productName)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(TrialsKey + productName))
            {
                string start = key.GetValue("TrialStart") as string;
                if (start == null)
                {
                    start = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    key.SetValue("TrialStart", start);
                }
                trialStart = DateTime.ParseExact(start, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
            // A start after today would lengthen the trial; it counts as today.
            if (trialStart > DateTime.Today)
                trialStart = DateTime.Today;
        }

        /// <summary>Registered: never.</summary>
        public bool Property4
        {
            get { return false; }
        }

        /// <summary>Days left of the trial, 0 once it has expired.</summary>
        public int Property7
        {
            get { return Math.Max(0, TrialDays - (DateTime.Today - trialStart).Days); }
        }

        /// <summary>Enter a key: every key is refused.</summary>
        public bool Method2(string productName, string helpString, string hostName)
        {
            return false;
        }
    }
}
