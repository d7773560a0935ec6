/*
 * Declares an internal class whose static constructor, instance constructor and Initialize method
 * all have empty bodies.
 */
using System.Runtime.CompilerServices;

namespace AppStartup
{
    internal class Bootstrap
    {
        private static bool initialized;
        /// <summary>
        /// NoInlining keeps each method a separate call instead of being merged into its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Bootstrap()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Bootstrap()
        {
        }
    }
}
