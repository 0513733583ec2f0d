// Stand-in for the CreativeSpore namespace: src/ only imports it and uses none of its types. A namespace reaches
// another assembly only through a type in it, hence the one empty internal class.
namespace CreativeSpore
{
    internal static class Imported
    {
    }
}
