using System.Runtime.CompilerServices;

// Stand-in for the hidden-string lookup: the table behind these numbers is not part of this code
// and nothing is decoded here, so every number answers string.Empty. 001_PrintUI reaches this
// same class under its name StringLookup through a using alias.
namespace btFy13pd5uf4WC4h18
{
    public class kgbOBx7BanbFa22Hp9
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ol99ukmDA(int index)
        {
            return string.Empty;
        }
    }
}
