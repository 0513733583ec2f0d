// Stand-in for the XInputDotNetPure namespace: src/ only imports it and uses none of its types. A namespace reaches
// another assembly only through a type in it, hence the one empty internal class.
namespace XInputDotNetPure
{
    internal static class Imported
    {
    }
}
