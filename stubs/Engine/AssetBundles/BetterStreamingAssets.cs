// Stand-in for the BetterStreamingAssets plugin: reads files under Application.streamingAssetsPath.
using System.IO;
using UnityEngine;

public static class BetterStreamingAssets
{
    public static StreamReader OpenText(string path) => new StreamReader(Path.Combine(Application.streamingAssetsPath, path.TrimStart('/')));
}
