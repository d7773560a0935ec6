using System.Runtime.CompilerServices;

// Stand-in for the hidden-string lookup: the table behind these numbers is not part of this code
// and nothing is decoded here, so every number answers string.Empty. 001_PrintUI reaches this
// same class through its using LanriZo line.
namespace LanriZo
{
    public class StringLookup
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Get(int index)
        {
            return string.Empty;
        }
    }
}
