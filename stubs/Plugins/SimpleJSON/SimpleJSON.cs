// Stand-in for SimpleJSON: src/ only imports the namespace, nothing in it is used.
namespace SimpleJSON { internal static class NamespaceMarker { } }
