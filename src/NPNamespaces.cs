// Namespaces that GameLobby_Bottom imports; no type of theirs is used (the extension methods it
// calls are in ElneRo.Utility), so they are declared empty.
namespace NPDefine
{
}

namespace NPFunction
{
}

namespace NPUIControls
{
}
