// Stand-in for the in-house DorlezoAssetBundle Manager and Data: look-ups in AssetbundleLoader's bundle list, which is empty.
namespace DorlezoAssetBundle
{
    public class Data
    {
        public string path;
        public string file;
        public string ext;
        public long size;
    }

    public static class Manager
    {
        // The entry of the bundle list whose path + file + "." + ext is `path`, or null.
        public static Data GetData(string path)
        {
            foreach (Data d in AssetbundleLoader.getInstance.getAllData())
                if (d.path + d.file + "." + d.ext == path) return d;
            return null;
        }

        // Nothing is ever downloaded, and every asset loads (blank), so each one counts as present.
        public static bool Exists(Data data) => true;

        public static bool Exists(string path) => true;
    }
}
