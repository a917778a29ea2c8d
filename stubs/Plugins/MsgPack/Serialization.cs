// Stands in for the namespace MsgPack.Serialization of the MsgPack plug-in. A caller names it in a using directive
// and uses no type from it, so it only needs to exist.
namespace MsgPack.Serialization
{
}
