// Namespaces that GameLobby_Bottom (NP*) and Popup_EnterStageConfirm (GameCore) import; no type of
// theirs is used (the extension methods they call are in ElneRo.Utility), so they are declared empty.
namespace NPDefine
{
}

namespace NPFunction
{
}

namespace NPUIControls
{
}

namespace GameCore
{
}
