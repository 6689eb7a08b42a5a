// Not a stand-in of its own: lets the Tests assembly, and it alone, reach the outside stand-ins' internal
// members (Unibiller.Paid and Reset, FuseSDK.GameConfiguration and Reset). No other code can set them.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]
