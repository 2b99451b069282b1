// Stand-in for the Facebook SDK (Facebook.Unity): SpriteManager imports it and calls nothing of it.
namespace Facebook.Unity
{
}
