/*
 * Builds the shop pages, the friends screen, the leaderboard pop-up and two main-menu notices as
 * UI objects, then seeds FacebookBackend and the GameServer with known players. Build runs the UI
 * steps first and SeedServers last; SetFlags fills GlobalAssets' flags from roots. Row templates
 * are built under a "prefabs" holder that is deactivated once it is filled, so the templates never
 * show. SeedServers locks each shared collection while writing to it and skips players already
 * present, so calling Build again adds no duplicates.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using StandInServers;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The shop's pack pages, the friends screen and the leaderboard pop-up with their item
    /// prefabs, the main menu's Facebook icon and gift notice, and the players the game server
    /// already knows (the player's friends among them) with their pictures and ghosts.
    /// </summary>
    public static class OnlineScene
    {
        /// <summary>The shop's pages: two packs each, by store id.</summary>
        static readonly string[][] Pages =
        {
            new[] { "pocket_change", "gold_stack" },
            new[] { "trunk_full_of_gold", "big_delivery" },
            new[] { "golden_vault", "diamond_pack" },
        };

        /// <summary>The game server's players: Facebook id, name, locale, total score, and a
        /// ghost ride's score on the first level's track 1 (0 for none).</summary>
        static readonly (string fbid, string name, string locale, int score, int ride)[] Players =
        {
            ("2001", "Max Power", "en_US", 25600, 5100),
            ("1002", "Anna Drift", "pl_PL", 18450, 4200),
            ("2002", "Lena Sideways", "de_DE", 15300, 0),
            ("1003", "Ken Slide", "ja_JP", 9200, 3900),
            ("2003", "Joe Throttle", "en_US", 7100, 0),
            ("2004", "Rui Apex", "pt_BR", 4300, 2800),
        };

        /// <summary>
        /// The field is static, so it survives rebuilds within one program run and the gift request
        /// is queued at most once per run.
        /// </summary>
        static bool s_giftSent;

        public static void Build(List<GameObject> roots, GameObject shop, GameObject friends, GameObject leaderboards)
        {
            BuildShop(shop);
            BuildFriends(friends, leaderboards);
            BuildLeaderboards(leaderboards);
            // The main menu panel is looked up as a sibling of the friends panel, so friends must
            // have a parent holding "Panel Main Menu" or this line throws.
            BuildMainMenu(friends.transform.parent.Find("Panel Main Menu").gameObject);
            SetFlags(roots);
            SeedServers();
        }

        static void BuildShop(GameObject shop)
        {
            Tweened(shop);
            Ui(shop, "buttonPrevious", "Button", "Text").GetComponent<Text>().text = "<";
            Ui(shop, "buttonNext", "Button", "Text").GetComponent<Text>().text = ">";
            var prefabs = Ui(shop, "prefabs");
            // One price prefab under the hidden prefabs holder is shared by every shop button.
            var price = Ui(prefabs, "pricePrefab", "PricePrefab").GetComponent<PricePrefab>();
            price.priceText = Ui(price.gameObject, "priceText", "Text").GetComponent<Text>();
            price.noPriceText = Ui(price.gameObject, "noPriceText", "Text").GetComponent<Text>();
            price.noPriceText.text = "no price";
            // The holder is deactivated after its children are built, so the prefab itself never
            // shows.
            prefabs.SetActive(false);
            // panels must already be a list; each page is appended in order, from Page 1 to Page
            // 3.
            var panels = shop.GetComponent<GUIShop>().panels;
            for (int p = 0; p < Pages.Length; p++)
            {
                var page = Ui(shop, "Page " + (p + 1), "GUIPanel");
                panels.Add(page.GetComponent<GUIPanel>());
                foreach (string key in Pages[p])
                {
                    // The key is the store id taken from Pages, for example "pocket_change" on
                    // Page 1.
                    var go = Ui(page, key, "Button", "StandardShopButton");
                    var b = go.GetComponent<StandardShopButton>();
                    b.key = key;
                    b.button = go.GetComponent<Button>();
                    b.label = Ui(go, "label", "Text").GetComponent<Text>();
                    b.goldAmount = Ui(go, "goldAmount", "Text").GetComponent<Text>();
                    b.timeShift = Ui(go, "timeShift", "Text").GetComponent<Text>();
                    b.pricePrefab = price;
                    b.pricePrefabAnchor = Ui(go, "priceAnchor").GetComponent<RectTransform>();
                    // Used only without a price prefab: kept hidden.
                    b.price = Ui(go, "price", "Text").GetComponent<Text>();
                    b.noPrice = Ui(go, "noPrice", "Text").GetComponent<Text>();
                    b.price.gameObject.SetActive(false);
                    b.noPrice.gameObject.SetActive(false);
                }
            }
        }

        static void BuildFriends(GameObject friends, GameObject leaderboards)
        {
            Tweened(friends);
            var open = Ui(friends, "buttonLeaderboards", "Button", "Text");
            open.GetComponent<Text>().text = "LEADERBOARDS";
            // Opens the leaderboard pop-up with false; the back button built in BuildLeaderboards
            // closes it, also with false.
            open.GetComponent<Button>().onClick.AddListener(() => leaderboards.GetComponent<GUIPopUpLeaderboards>().Activate(false));
            Ui(friends, "notLoggedInHolder", "Text").GetComponent<Text>().text = "Log in with Facebook to play with your friends";
            var holder = Ui(friends, "loggedInHolder");
            Label(Ui(holder, "friendsToggle", "GToggle", "Text"), "FRIENDS");
            Label(Ui(holder, "invitationsToggle", "GToggle", "Text"), "INVITE");
            var gifts = Label(Ui(holder, "giftsToggle", "GToggle", "Text"), "GIFTS");
            Ui(Ui(gifts, "giftToCollectIndicator"), "giftsToCollect", "Text");

            var page = Ui(holder, "friendsPanel", "GUIPanel");
            Ui(page, "friendsListHolder", "VerticalLayoutGroup");
            Label(Ui(page, "friendsPrev", "Button", "Text"), "<");
            Label(Ui(page, "friendsNext", "Button", "Text"), ">");
            Label(Ui(page, "sendGiftButton", "Button", "Text"), "SEND GIFT");
            page = Ui(holder, "invitationsPanel", "GUIPanel");
            Ui(page, "invitableFriendsHolder", "VerticalLayoutGroup");
            Label(Ui(page, "invitablePrev", "Button", "Text"), "<");
            Label(Ui(page, "invitableNext", "Button", "Text"), ">");
            Label(Ui(page, "inviteButton", "Button", "Text"), "INVITE");
            // Invitations and gifts start hidden, which leaves the friends page shown.
            page.SetActive(false);
            page = Ui(holder, "giftsPanel", "GUIPanel");
            Ui(page, "giftsHolder", "VerticalLayoutGroup");
            Label(Ui(page, "giftPrev", "Button", "Text"), "<");
            Label(Ui(page, "giftNext", "Button", "Text"), ">");
            Label(Ui(page, "acceptGiftsButton", "Button", "Text"), "COLLECT ALL");
            page.SetActive(false);

            var prefabs = Ui(friends, "prefabs");
            var row = Row(prefabs, "friendItemPrefab", "GUIFriendItemBehaviour");
            Ui(row, "score", "Text");
            Ui(row, "flag", "Image");
            Label(Ui(row, "alreadyRequested", "Text"), "gift sent");
            row = Row(prefabs, "invitableFriendItemPrefab", "GUIInvitableFriendItemBehaviour");
            Label(Ui(row, "alreadyInvited", "Text"), "invited");
            row = Ui(prefabs, "giftsItemPrefab", "GUIGiftItemBehaviour");
            var item = row.GetComponent("GUIGiftItemBehaviour");
            Ui(row, "text", "Text");
            Ui(row, "userName", "Text");
            // The gift row's button and label fields are set through Scenes.Set. Find returns the
            // buttonCash that was just made, so its label goes inside that button.
            Scenes.Set(item, "m_button", Ui(row, "buttonCash", "Button").GetComponent<Button>());
            Scenes.Set(item, "m_buttonLabel", Ui(Find(row, "buttonCash"), "label", "Text").GetComponent<Text>());
            Scenes.Set(item, "m_button2", Ui(row, "buttonTimeShift", "Button").GetComponent<Button>());
            Scenes.Set(item, "m_button2Label", Ui(Find(row, "buttonTimeShift"), "label", "Text").GetComponent<Text>());
            prefabs.SetActive(false);
        }

        /// <summary>A friend row: tapping it selects it, its background shows the selection.</summary>
        static GameObject Row(GameObject parent, string name, string component)
        {
            // Button, Image and the row component share one object, so the row's background is the
            // button's own image.
            var row = Ui(parent, name, "Button", "Image", component);
            var item = row.GetComponent(component);
            Scenes.Set(item, "m_button", row.GetComponent<Button>());
            Scenes.Set(item, "m_background", row.GetComponent<Image>());
            Scenes.Set(item, "m_baseColor", Color.white);
            // Unselected rows keep the white base color, and selected rows switch to this color.
            Scenes.Set(item, "m_selectColor", new Color(1f, 0.8f, 0.2f));
            Ui(row, "userIcon", "Image");
            Ui(row, "username", "Text");
            return row;
        }

        static void BuildLeaderboards(GameObject leaderboards)
        {
            Label(Ui(leaderboards, "globalToggle", "GToggle", "Text"), "GLOBAL");
            Label(Ui(leaderboards, "localToggle", "GToggle", "Text"), "LOCAL");
            // The items holder is nested inside the scroll view.
            Ui(Ui(leaderboards, "scroll", "ScrollRect"), "itemsHolder", "VerticalLayoutGroup");
            var back = Label(Ui(leaderboards, "buttonBack", "Button", "Text"), "BACK");
            back.GetComponent<Button>().onClick.AddListener(() => leaderboards.GetComponent<GUIPopUpLeaderboards>().Deactivate(false));
            var prefabs = Ui(leaderboards, "prefabs");
            var row = Ui(prefabs, "leaderboardItemPrefab", "GUILeaderboardItemBehaviour");
            foreach (var text in new[] { "position", "username", "score" })
                Ui(row, text, "Text");
            Ui(row, "userIcon", "Image");
            Ui(row, "flag", "Image");
            prefabs.SetActive(false);
        }

        /// <summary>The Facebook button's icon (connected, not connected) and the friends button's
        /// gift notice, hidden until gifts wait.</summary>
        static void BuildMainMenu(GameObject menu)
        {
            // An existing child named buttonFacebook is reused; a new one is created only when the
            // menu lacks it.
            var facebook = Find(menu, "buttonFacebook") ?? Ui(menu, "buttonFacebook", "Button");
            var icon = Ui(facebook, "facebookIcon", "Image", "SpriteSwap").GetComponent<SpriteSwap>();
            // The sprite order is connected first, not connected second.
            icon.sprites = new[] { NamedSprite("facebook connected"), NamedSprite("facebook not connected") };
            var friends = Find(menu, "buttonFriends") ?? Ui(menu, "buttonFriends", "Button");
            Label(Ui(friends, "giftNotification", "Text"), "gifts waiting").SetActive(false);
        }

        /// <summary>The flags of the players' countries, unless the scene has some.</summary>
        static void SetFlags(List<GameObject> roots)
        {
            var assets = roots.Select(r => r.GetComponent<GlobalAssets>()).FirstOrDefault(a => a != null);
            // Flags already set by the scene are left alone; only a null or empty array is filled.
            if (assets != null && (assets.flags == null || assets.flags.Length == 0))
                assets.flags = new[] { "US", "PL", "JP", "DE", "BR" }.Select(NamedSprite).ToArray();
        }

        /// <summary>
        /// The players the game server knows before this player joins (the Facebook friends 1002
        /// and 1003 among them), with their Facebook pictures and ghost rides; and, once a program
        /// run, a gift from a friend waiting on Facebook.
        /// </summary>
        static void SeedServers()
        {
            // The string Start returns is used as the prefix of each picture address.
            string pictures = FacebookBackend.Start();
            // Pictures is locked while it is read and written. Each listed id gets a blank 64 by
            // 64 PNG unless it already has a picture.
            lock (FacebookBackend.Pictures)
                foreach (string id in new[] { "1001", "1002", "1003", "1004" })
                    if (!FacebookBackend.Pictures.ContainsKey(id))
                        FacebookBackend.Pictures[id] = new Texture2D(64, 64).EncodeToPNG();
            GameServer server = Services.GameServer;
            lock (server)
                foreach (var p in Players)
                {
                    // Players already on the server, matched by Facebook id, are skipped, so
                    // repeated builds do not add them twice.
                    if (server.Users.Values.Any(u => u.FBId == p.fbid))
                        continue;
                    // Only ids starting with "100" get a picture address: "1002" becomes the
                    // prefix plus "1002/picture", while "2001" gets an empty string.
                    bool onFacebook = p.fbid.StartsWith("100");
                    // Ids follow the user count, so on an empty server the first tuple gets id 1
                    // and the sixth gets id 6.
                    var user = new GameServer.User { Id = server.Users.Count + 1, FBId = p.fbid, Name = p.name, Country = p.locale, Score = p.score, Picture = onFacebook ? pictures + p.fbid + "/picture" : string.Empty };
                    server.Users[user.Id] = user;
                    if (p.ride > 0)
                        server.Rides[(user.Id, 0, 1)] = new GameServer.Ride { Score = p.ride, Ghost = Ghost(p.ride), CarSettings = "stock" };
                }
            // Needs a logged-in Facebook user; the flag is set before the request is added.
            if (!s_giftSent && FacebookBackend.Me != null)
            {
                s_giftSent = true;
                FacebookBackend.Requests.Add(new FacebookRequest { Id = "9001", FromId = "1002", FromName = "Anna Drift", ToId = FacebookBackend.Me.Id, Message = "Gift", ObjectId = "GIFT_OBJECT_ID", Data = "{\"rt\":\"gft\"}" });
            }
        }

        /// <summary>A ride of ten seconds down the track, as GhostData writes it: the float count,
        /// then time, x, y, z, heading and score per frame.</summary>
        static byte[] Ghost(int score)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // The count is written as an int: 3 frames of 6 floats makes 18.
            writer.Write(3 * 6);
            for (int i = 0; i < 3; i++)
                foreach (float v in new float[] { i * 5, 0, 0, i * 60, 0, score * i / 2 })
                    writer.Write(v);
            return stream.ToArray();
        }

        /// <summary>The panel fades in and out: its GTweenController drives the alpha tween of its CanvasGroup.</summary>
        static void Tweened(GameObject panel)
        {
            // GTweenController is added only when it is missing, while CanvasGroup and GTweenAlpha
            // are always added.
            if (panel.GetComponent<GTweenController>() == null)
                panel.AddComponent<GTweenController>();
            panel.AddComponent<CanvasGroup>();
            panel.AddComponent<GTweenAlpha>();
        }

        static GameObject Ui(GameObject parent, string name, params string[] components)
        {
            return Scenes.Ui(parent, name, components);
        }

        static GameObject Label(GameObject go, string text)
        {
            go.GetComponent<Text>().text = text;
            return go;
        }

        static GameObject Find(GameObject parent, string name)
        {
            // transform.Find searches direct children or a path, not the whole hierarchy.
            var t = parent.transform.Find(name);
            return t != null ? t.gameObject : null;
        }

        static Sprite NamedSprite(string name)
        {
            // A blank 16 by 16 sprite; only its name tells the sprites apart.
            var sprite = Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }
    }
}
