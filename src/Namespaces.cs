// Namespaces that the game's `using` lines name and whose own classes are not in this project
// (nothing the game calls lives in them): declared so that those lines keep compiling.
namespace App { }
namespace AdvEngine { }
namespace WWPDungeonDataTypes { }
namespace Lib.Device.File { }
namespace Lib.Extension { }
