// Stand-in for the game's asset server: serves the list of assets per bundle (the JSON file
// CarAssetBundleManager reads, ListFile), and the asset bundles for the AssetBundles stand-in:
// PLATFORM/PLATFORM (the manifest: bundle names, one a line) and PLATFORM/BUNDLE (its assets as
// "Name|Component,Component" lines). Its data is what AddAsset gave it.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace StandInServers
{
    public class AssetServer : LocalHttpServer
    {
        public string ListFile = "assets.txt", Platform = "Android";
        readonly Dictionary<string, List<KeyValuePair<string, string[]>>> m_bundles = new Dictionary<string, List<KeyValuePair<string, string[]>>>();

        /// <summary>Adds an asset (a prefab with the named component types) to a bundle.</summary>
        public void AddAsset(string bundle, string asset, params string[] components)
        {
            lock (this)
            {
                if (!m_bundles.ContainsKey(bundle))
                    m_bundles[bundle] = new List<KeyValuePair<string, string[]>>();
                m_bundles[bundle].Add(new KeyValuePair<string, string[]>(asset, components));
            }
        }

        protected override Response Handle(Request r)
        {
            List<KeyValuePair<string, string[]>> assets;
            if (r.Path == ListFile)
                return Text(JsonSerializer.Serialize(m_bundles.ToDictionary(b => b.Key, b => b.Value.Select(a => a.Key).ToList())));
            if (r.Path == Platform + "/" + Platform)
                return Text(string.Join("\n", m_bundles.Keys));
            if (r.Path.StartsWith(Platform + "/") && m_bundles.TryGetValue(r.Path.Substring(Platform.Length + 1), out assets))
                return Text(string.Join("\n", assets.Select(a => a.Key + "|" + string.Join(",", a.Value))));
            return Text("Not found", 404);
        }
    }
}
