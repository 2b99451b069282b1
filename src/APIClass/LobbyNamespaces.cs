// Namespaces that GameLobby_Top imports; no type of theirs is used, so they are declared empty.
namespace APIClass.Event_Purchase{
}

namespace APIClass.Event_Sevenday_Transaction{
}

namespace APIClass.System_Corps_War_City_Status{
}
