// Stand-in for the UnityEngine.Assertions namespace (Unity engine): the scripts only name it in a using directive.
namespace UnityEngine.Assertions
{
    internal static class NamespaceHolder
    {
    }
}
