// Stand-in for the Game Data Editor plugin: Loading_Main imports it and calls nothing of it.
namespace GameDataEditor
{
}
