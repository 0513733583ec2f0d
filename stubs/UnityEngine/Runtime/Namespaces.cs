// Stand-in for the Unity namespaces that src/ only imports (SceneManagement, Assertions, Serialization): a namespace
// exists in a library only through a type, so each holds one unused internal class.
namespace UnityEngine.SceneManagement { internal static class Namespace { } }
namespace UnityEngine.Assertions { internal static class Namespace { } }
namespace UnityEngine.Serialization { internal static class Namespace { } }
