// Namespaces that the scripts import while every type they use is global; each needs one type to be importable.
namespace glf { internal static class NamespaceMarker {} }
namespace CyravioTools { internal static class NamespaceMarker {} }
namespace UI { internal static class NamespaceMarker {} }
namespace CommonParts { internal static class NamespaceMarker {} }
namespace ModelCommon { internal static class NamespaceMarker {} }
namespace UnityEngineExtension { internal static class NamespaceMarker {} }
