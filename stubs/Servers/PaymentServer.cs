// Stand-in for the game's payment servers (the "toster" servers of CyriVio ServerRequests): the
// main server's tosters.txt, a toster's server lists (api/gateways/{GameId}/{Platform}/{Build}) and
// the purchase check (POST api/verifypayment answers "0" for a transaction of a product its starter
// registered for the game, not seen before, and "1" otherwise) and the push token store (POST
// notifications/{GameId}/{PlayerId}/token/store keeps the player's last token). This one server
// plays every role.
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace StandInServers
{
    public class PaymentServer : LocalHttpServer
    {
        public class Check
        {
            public string GameId, PlayerId, ProductId, PlatformId, OrderId;
            public bool Verified;
        }

        readonly Dictionary<string, HashSet<string>> m_products = new Dictionary<string, HashSet<string>>();
        readonly HashSet<string> m_orders = new HashSet<string>();
        int m_failures;

        /// <summary>Every purchase check answered, in order.</summary>
        public readonly List<Check> Checks = new List<Check>();

        /// <summary>The push token (its JSON) each player stored last, by "GameId/PlayerId".</summary>
        public readonly Dictionary<string, string> PushTokens = new Dictionary<string, string>();

        /// <summary>Registers a game and the store ids of its products.</summary>
        public void AddGame(string gameId, params string[] storeIds)
        {
            lock (this)
            {
                if (!m_products.ContainsKey(gameId))
                    m_products[gameId] = new HashSet<string>();
                m_products[gameId].UnionWith(storeIds);
            }
        }

        /// <summary>The next count purchase checks fail with a server error (503).</summary>
        public void FailNextChecks(int count)
        {
            lock (this)
                m_failures = count;
        }

        protected override Response Handle(Request r)
        {
            string host = BaseUrl.TrimEnd('/');
            if (r.Path == "tosters.txt")
                return Text(host + "\n");
            string[] parts = r.Path.Split('/');
            if (parts.Length == 5 && parts[0] == "api" && parts[1] == "gateways")
            {
                if (!m_products.ContainsKey(parts[2]))
                    return Text("Unknown game", 404);
                var lists = new Dictionary<string, string> { { "gateways", host }, { "tosters", host }, { "chats", host.Substring(7) + "|stand-in|muc.stand-in" } };
                return Text(JsonSerializer.Serialize(lists));
            }
            if (parts.Length == 5 && parts[0] == "notifications" && parts[3] == "token" && parts[4] == "store" && r.Method == "POST")
            {
                if (!m_products.ContainsKey(parts[1]))
                    return Text("Unknown game", 404);
                string token = Encoding.UTF8.GetString(r.Body);
                if (token.Length == 0)
                    return Text("No token", 400);
                lock (this)
                    PushTokens[parts[1] + "/" + parts[2]] = token;
                UnityEngine.Debug.Log("Toster: push token stored for player " + parts[2] + ": " + token);
                return Text("OK");
            }
            if (r.Path == "api/verifypayment" && r.Method == "POST")
            {
                if (m_failures > 0)
                {
                    m_failures--;
                    return Text("Server error", 503);
                }
                return Text(Verify(Encoding.UTF8.GetString(r.Body)) ? "0" : "1");
            }
            return Text("Not found", 404);
        }

        bool Verify(string json)
        {
            var check = new Check();
            try
            {
                JsonElement t = JsonDocument.Parse(json).RootElement, product = t.GetProperty("Product");
                check.GameId = t.GetProperty("GameId").GetString();
                check.PlayerId = t.GetProperty("PlayerId").GetString();
                check.OrderId = t.GetProperty("OrderId").GetString();
                check.ProductId = product.GetProperty("ProductId").GetString();
                check.PlatformId = product.GetProperty("PlatformId").GetString();
                JsonElement data = JsonDocument.Parse(t.GetProperty("TransactionData").GetString()).RootElement;
                HashSet<string> known;
                check.Verified = !string.IsNullOrEmpty(check.OrderId)
                    && m_products.TryGetValue(check.GameId ?? string.Empty, out known) && known.Contains(check.PlatformId ?? string.Empty)
                    && data.GetProperty("orderId").GetString() == check.OrderId && data.GetProperty("productId").GetString() == check.PlatformId
                    && m_orders.Add(check.OrderId);
            }
            catch (System.Exception)
            {
                check.Verified = false;
            }
            Checks.Add(check);
            return check.Verified;
        }
    }
}
