// Stand-in for the PigeonCoopToolkit.Utillities namespace of an outside package: the scripts only name it
// in a using directive, so it holds nothing of use.
namespace PigeonCoopToolkit.Utillities
{
	internal static class Empty { }
}
