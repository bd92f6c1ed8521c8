// Stand-in for Prime31's P31UnityExtensions.DesignPatterns: src/ only imports the namespace, nothing in it is used.
namespace P31UnityExtensions.DesignPatterns { internal static class NamespaceMarker { } }
