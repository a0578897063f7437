// Stand-in for the game's servers: the catalogue (songs, albums, shop) read from Catalogue.xml,
// and the in-memory players.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace ServerStandIn
{
    public class Song
    {
        public int idx, albumIdx, artistIdx, playCost, gemCost, bpm;
        public string title, artist, asset, key;
        // Empty for a song that is not locked; else what unlocks it, as the lock panel shows it.
        public string unlockCondition = "";
        public byte level, purchaseType;
        public eMusicType type;
        public bool isNew, isHot, isHidden;
    }

    public class Album
    {
        public int idx, artistIdx;
        public string title, artist, asset;
        public DateTime release;
        public List<Song> songs = new List<Song>();
    }

    /// <summary>
    /// A shop pack as its exchange for cash takes it: the pack number the store sends, the cash
    /// price and what it gives (coins, gems, or a pass's days).
    /// </summary>
    public class CashPack
    {
        public ShopCashItemType kind;
        public int id, cash, amount;
    }

    public class MyAlbum
    {
        public int idx;
        public string title;
        public int[] slots = new int[10];
    }

    public class Player
    {
        public int userIndex;
        public string loginId, password, email, nickname, device;
        public byte accountFlag;
        public long cash, gem, coin, exp;
        public byte level = 1;
        public DateTime ticketExpiredAt, freeTicketAt, coinRechargeAt;
        public HashSet<int> ownedSongs = new HashSet<int>();
        public List<MyAlbum> albums = new List<MyAlbum>();
        // best score by "music_idx:key_level_type"
        public Dictionary<string, int> bestScores = new Dictionary<string, int>();
        // the grade of that best play
        public Dictionary<string, byte> bestGrades = new Dictionary<string, byte>();
        public byte[] missionCounts = new byte[4];
        public int missionWords;	// words collected by cleared songs, five to a reward
        public int playCount;
        // rewards of the levels reached since the last login, sent with the next login reply
        public List<LevelUpReward> levelUpRewards = new List<LevelUpReward>();
    }

    public class Catalogue
    {
        public string GameVersion = "";
        public string VerifyString = "";
        public string GameHost = "127.0.0.1";
        public bool webPurchase;
        public long newCash, newGem, newCoin;
        public byte maxCoin, newLevel = 1;
        public int rechargeTime;
        public List<long> levels = new List<long>();
        public List<int> albumCost = new List<int>();
        public List<Album> albums = new List<Album>();
        public List<ShopCashItem> shopCashItems = new List<ShopCashItem>();
        public List<ShopGameMoney> shopGameMoney = new List<ShopGameMoney>();
        public List<CashPack> cashPacks = new List<CashPack>();
        public List<L_Promotions> promotions = new List<L_Promotions>();
        public List<LoginNotifycation> notices = new List<LoginNotifycation>();

        public static Catalogue Load(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlElement root = doc.DocumentElement;
            Catalogue c = new Catalogue();
            c.GameVersion = root.GetAttribute("GameVersion");
            c.VerifyString = root.GetAttribute("VerifyString");
            if (root.GetAttribute("GameHost") != "")
                c.GameHost = root.GetAttribute("GameHost");
            c.webPurchase = root.GetAttribute("WebPurchase") == "true";

            XmlElement np = (XmlElement)root.SelectSingleNode("NewPlayer");
            c.newCash = Int(np, "cash"); c.newGem = Int(np, "gem"); c.newCoin = Int(np, "coin");
            c.maxCoin = (byte)Int(np, "maxCoin"); c.rechargeTime = Int(np, "rechargeTime"); c.newLevel = (byte)Int(np, "level");
            foreach (string s in root.SelectSingleNode("Levels").InnerText.Split(','))
                c.levels.Add(long.Parse(s.Trim()));
            foreach (string s in root.SelectSingleNode("AlbumCost").InnerText.Split(','))
                c.albumCost.Add(int.Parse(s.Trim()));

            foreach (XmlElement a in root.SelectNodes("Album"))
            {
                Album album = new Album();
                album.idx = Int(a, "idx"); album.artistIdx = Int(a, "artistIdx");
                album.title = a.GetAttribute("title"); album.artist = a.GetAttribute("artist"); album.asset = a.GetAttribute("asset");
                album.release = DateTime.Parse(a.GetAttribute("release"), CultureInfo.InvariantCulture);
                foreach (XmlElement m in a.SelectNodes("Music"))
                {
                    Song song = new Song();
                    song.idx = Int(m, "idx"); song.albumIdx = album.idx; song.artistIdx = Int(m, "artistIdx");
                    song.playCost = Int(m, "playCost"); song.gemCost = Int(m, "gemCost");
                    song.title = m.GetAttribute("title"); song.artist = m.GetAttribute("artist");
                    song.asset = m.GetAttribute("asset"); song.key = m.GetAttribute("key");
                    song.level = (byte)Int(m, "level"); song.purchaseType = (byte)Int(m, "purchaseType");
                    song.type = (eMusicType)Int(m, "type");
                    song.bpm = Int(m, "bpm");
                    song.isNew = m.GetAttribute("new") == "true"; song.isHot = m.GetAttribute("hot") == "true";
                    song.isHidden = m.GetAttribute("hidden") == "true";
                    song.unlockCondition = m.GetAttribute("unlock");
                    album.songs.Add(song);
                }
                c.albums.Add(album);
            }

            foreach (XmlElement e in root.SelectNodes("ShopCashItem"))
            {
                ShopCashItem item = new ShopCashItem();
                item.product_id = e.GetAttribute("product_id");
                item.type = (ShopCashItemType)Enum.Parse(typeof(ShopCashItemType), e.GetAttribute("type"));
                item.price = float.Parse(e.GetAttribute("price"), CultureInfo.InvariantCulture);
                item.data = Int(e, "data");
                c.shopCashItems.Add(item);
                CashPack pack = new CashPack();
                pack.kind = item.type; pack.id = Int(e, "pack"); pack.cash = (int)item.price;
                pack.amount = (item.type == ShopCashItemType.Ticket) ? Int(e, "days") : item.data;
                c.cashPacks.Add(pack);
            }
            foreach (XmlElement e in root.SelectNodes("ShopGameMoney"))
            {
                ShopGameMoney item = new ShopGameMoney();
                item.product_id = e.GetAttribute("product_id");
                item.product_name = e.GetAttribute("name");
                item.visiable_level = (byte)Int(e, "level");
                item.type = (ShopGameMoneyType)Enum.Parse(typeof(ShopGameMoneyType), e.GetAttribute("type"));
                item.price = Int(e, "price");
                item.property = new List<int>();
                foreach (string s in e.GetAttribute("property").Split(','))
                    item.property.Add(int.Parse(s.Trim()));
                c.shopGameMoney.Add(item);
            }
            foreach (XmlElement e in root.SelectNodes("Promotion"))
            {
                L_Promotions p = new L_Promotions();
                p.seq = Int(e, "seq"); p.album_idx = Int(e, "album"); p.music_idx = Int(e, "music"); p.asset_idx = e.GetAttribute("asset");
                Album album = c.FindAlbum(p.album_idx);
                if (album != null) { p.song_title = album.title; p.artist_name = album.artist; }
                c.promotions.Add(p);
            }
            foreach (XmlElement e in root.SelectNodes("Notice"))
            {
                LoginNotifycation n = new LoginNotifycation();
                n.idx = Int(e, "idx"); n.type = (byte)Int(e, "type"); n.view_string = e.GetAttribute("text"); n.move_string = "";
                n.end_notify = DateTime.Now.AddDays(Int(e, "days"));
                c.notices.Add(n);
            }
            return c;
        }

        static int Int(XmlElement e, string name)
        {
            string s = e.GetAttribute(name);
            return s == "" ? 0 : int.Parse(s, CultureInfo.InvariantCulture);
        }

        public Album FindAlbum(int idx)
        {
            return albums.Find(a => a.idx == idx);
        }

        public Song FindSong(long idx)
        {
            foreach (Album a in albums)
                foreach (Song s in a.songs)
                    if (s.idx == idx)
                        return s;
            return null;
        }

        public List<Song> AllSongs()
        {
            List<Song> list = new List<Song>();
            foreach (Album a in albums)
                list.AddRange(a.songs);
            return list;
        }

        public CashPack FindPack(ShopCashItemType kind, int id)
        {
            return cashPacks.Find(p => p.kind == kind && p.id == id);
        }

        /// <summary>
        /// Level for an amount of experience (levels[i] is the experience level i+1 starts at).
        /// </summary>
        public byte LevelOf(long exp)
        {
            byte level = 1;
            for (int i = 0; i < levels.Count; ++i)
                if (exp >= levels[i])
                    level = (byte)(i + 1);
            return level;
        }

        public long LevelStartExp(byte level)
        {
            return levels[Math.Max(0, Math.Min(levels.Count - 1, level - 1))];
        }

        public long NextLevelExp(byte level)
        {
            return (level < levels.Count) ? levels[level] : levels[levels.Count - 1];
        }
    }
}
