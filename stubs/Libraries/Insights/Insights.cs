// Plain stand-in for Xamarin.Insights, an analytics service that is not rebuilt: it sends
// nothing, and Report writes the exception to standard error so failures stay visible.
using System;
using System.Collections.Generic;

namespace Xamarin
{
    public static class Insights
    {
        public enum Severity
        {
            Warning,
            Error,
            Critical
        }

        public static void Initialize(string apiKey, object context = null, bool ensureDirectory = true)
        {
        }

        public static void Identify(string uid, IDictionary<string, string> table)
        {
        }

        public static void Track(string trackIdentifier, string key, string value)
        {
        }

        public static void Report(Exception exception, Severity warningLevel = Severity.Error)
        {
            Console.Error.WriteLine("Insights " + warningLevel + ": " + exception);
        }
    }
}
