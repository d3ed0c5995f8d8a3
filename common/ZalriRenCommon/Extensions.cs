using System.Threading.Tasks;
using NLog;

namespace ZalriRenCommon.Extensions
{
    public static class Extensions
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public static bool IsValid(this string me)
        {
            return !string.IsNullOrWhiteSpace(me);
        }

        /// <summary>
        /// Fire and forget: a fault is logged.
        /// </summary>
        public static void RunAsync(this Task me)
        {
            me.ContinueWith(t => Log.Error(t.Exception, "Background task failed"), TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Waits for the task to end.
        /// </summary>
        public static void RunSync(this Task me)
        {
            me.GetAwaiter().GetResult();
        }
    }
}
