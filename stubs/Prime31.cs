// The namespace that six scripts import and don't use (Prime31's plug-ins are not part of this build). A namespace
// is only seen from another assembly when it holds a type, so it holds this empty one.
namespace Prime31
{
	static class Namespace { }
}
