// Stand-in for the UniRx namespace: src/ only imports it and uses none of its types. A namespace reaches
// another assembly only through a type in it, hence the one empty internal class.
namespace UniRx
{
    internal static class Imported
    {
    }
}
