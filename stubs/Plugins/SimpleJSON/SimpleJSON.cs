// Stands in for the SimpleJSON plug-in's namespace. A caller names it in a using directive and uses no type from it,
// so it only needs to exist.
namespace SimpleJSON
{
}
