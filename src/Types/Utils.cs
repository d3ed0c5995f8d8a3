/*
 * Lazily created singleton reached through I; its only member returns the assembly that contains
 * this code.
 */
using System.Reflection;
using NLog;

namespace AlviRel.Types
{
    class Utils
    {
        private static readonly object Lock = new object();
        private static Utils _I = null;

        public static Utils I
        {
            get
            {
                // The lock makes the null check and the creation one step, so concurrent first
                // calls get the same instance.
                lock (Lock)
                {
                    if (_I == null)
                    {
                        _I = new Utils();
                    }

                    return _I;
                }
            }
        }

        private Utils()
        {
        }

        public Assembly CurrentAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }


    }
}
