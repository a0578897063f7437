// Stand-in for the game server's requests: every C2G_ request gets its G2C_ reply, computed from
// the request, the session's player and the catalogue. Coin is paid to play, gem for chips,
// albums and songs, cash for coin, gem and ticket packs; 90001 (cash), 90002 (coin) and 90003
// (gem) say the player is short. Payments through outside stores are never confirmed here.
using System;
using System.Collections.Generic;
using BRIVONOR;

namespace ServerStandIn
{
    public partial class GameRequests
    {
        public const int ShortOfCash = 90001;
        public const int ShortOfCoin = 90002;
        public const int ShortOfGem = 90003;
        public const int Refused = 90004;
        const int PageSize = 20;

        StandInServer server;
        Catalogue catalogue;

        public GameRequests(StandInServer server)
        {
            this.server = server;
            this.catalogue = server.catalogue;
        }

        public void AddHandlers(PacketHandlerManager<ClientSession> m)
        {
            m.AddHandler<C2G_AddNewMyAlbum>(OnAddNewMyAlbum);
            m.AddHandler<C2G_RequestMyAlbumList>(OnRequestMyAlbumList);
            m.AddHandler<C2G_RequestMyAlbumMusicList>(OnRequestMyAlbumMusicList);
            m.AddHandler<C2G_RequestAlbumListbyArtistnameIDX>(OnRequestAlbumListbyArtistnameIDX);
            m.AddHandler<C2G_SetMyAlbumMusicList>(OnSetMyAlbumMusicList);
            m.AddHandler<C2G_SetMyAlbumNewTitle>(OnSetMyAlbumNewTitle);
            m.AddHandler<C2G_RequestMusicList>(OnRequestMusicList);
            m.AddHandler<C2G_RequestMusicListbyKeyword>(OnRequestMusicListbyKeyword);
            m.AddHandler<C2G_RequestMusicListbySort>(OnRequestMusicListbySort);
            m.AddHandler<C2G_RequestMusicDetailInfo>(OnRequestMusicDetailInfo);
            m.AddHandler<C2G_RequestMusicInfoListbyAlbumIDX>(OnRequestMusicInfoListbyAlbumIDX);
            m.AddHandler<C2G_SetGameplayResult>(OnSetGameplayResult);
            m.AddHandler<C2G_GetRefreshedMyInfo>(OnGetRefreshedMyInfo);
            m.AddHandler<C2G_SetMyAlbumGameplayResult>(OnSetMyAlbumGameplayResult);
            m.AddHandler<C2G_BuyCashItem>(OnBuyCashItem);
            m.AddHandler<C2G_BuyCashToCoin>(OnBuyCashToCoin);
            m.AddHandler<C2G_BuyCashToGem>(OnBuyCashToGem);
            m.AddHandler<C2G_BuyCashToItem>(OnBuyCashToItem);
            m.AddHandler<C2G_RequestPlayerSimplyInfo>(OnRequestPlayerSimplyInfo);
            m.AddHandler<C2G_AddNewMyAlbumAndAddMusic>(OnAddNewMyAlbumAndAddMusic);
            m.AddHandler<C2G_TwiceAddMyAlbum>(OnTwiceAddMyAlbum);
            m.AddHandler<C2G_RequestMusicRankingMyRanking>(OnRequestMusicRankingMyRanking);
            m.AddHandler<C2G_RequestPromotion>(OnRequestPromotion);
            m.AddHandler<C2G_PlayerGameStartCostCheck>(OnPlayerGameStartCostCheck);
            m.AddHandler<C2G_RequestRandomPlay>(OnRequestRandomPlay);
            m.AddHandler<C2G_PurchaseList>(OnPurchaseList);
            m.AddHandler<C2G_PurchaseMusic>(OnPurchaseMusic);
            m.AddHandler<C2G_PurchaseInventory>(OnPurchaseInventory);
            m.AddHandler<C2G_PurchaseListByKeyword>(OnPurchaseListByKeyword);
            m.AddHandler<C2G_RequestMusicListFilter>(OnRequestMusicListFilter);
            m.AddHandler<C2G_RequestBoughtMusicList>(OnRequestBoughtMusicList);
            m.AddHandler<C2G_RequestHiddenMusicList>(OnRequestHiddenMusicList);
            AddMissionHandlers(m);
            m.AddHandler<C2G_GameConfigSettings>(OnGameConfigSettings);
            m.AddHandler<C2G_RequestReviewWrite>(OnRequestReviewWrite);
            m.AddHandler<C2G_RequestAccountRegist>(OnRequestAccountRegist);
            m.AddHandler<C2G_NineOneComPurchase>(OnNineOneComPurchase);
            m.AddHandler<C2G_AlipayPurchase>(OnAlipayPurchase);
            m.AddHandler<C2G_ChinaMobilePurchase>(OnChinaMobilePurchase);
            m.AddHandler<C2G_ThreeSixZeroPurchase>(OnThreeSixZeroPurchase);
            m.AddHandler<C2G_ImprovePlayerGameStartCostCheck>(OnImprovePlayerGameStartCostCheck);
            m.AddHandler<C2G_RequestChinaMobileCpparam>(OnRequestChinaMobileCpparam);
            m.AddHandler<C2G_RequestChinaMobilePayment>(OnRequestChinaMobilePayment);
        }

        // In GameRequests.Missions.cs.
        partial void AddMissionHandlers(PacketHandlerManager<ClientSession> m);

        #region helpers

        /// <summary>
        /// Coins come back one per recharge time, up to the catalogue's max. coinRechargeAt is the
        /// last recharge, as the client's CoinRechargeTimer counts from it; while full it follows now.
        /// </summary>
        void Recharge(Player p)
        {
            DateTime now = DateTime.Now;
            while (p.coin < catalogue.maxCoin && now >= p.coinRechargeAt.AddSeconds(catalogue.rechargeTime))
            {
                p.coin++;
                p.coinRechargeAt = p.coinRechargeAt.AddSeconds(catalogue.rechargeTime);
            }
            if (p.coin >= catalogue.maxCoin)
                p.coinRechargeAt = now;
        }

        static string BestKey(long musicIdx, byte keyLevel)
        {
            return musicIdx + ":" + keyLevel;
        }

        static int Best(Player p, long musicIdx, byte keyLevel)
        {
            int score;
            p.bestScores.TryGetValue(BestKey(musicIdx, keyLevel), out score);
            return score;
        }

        static byte BestGrade(Player p, long musicIdx, byte keyLevel)
        {
            byte grade;
            p.bestGrades.TryGetValue(BestKey(musicIdx, keyLevel), out grade);
            return grade;
        }

        /// <summary>
        /// The play's share of its chart's notes, a Good counting half an Excellent, on the client's
        /// scale: half the grade picks the rank (100 S, 92 B+, 84 C, below 80 E) and 88 or more
        /// clears the song.
        /// </summary>
        static byte Grade(short totalNote, short excellent, short good)
        {
            return (byte)(totalNote > 0 ? (100 * excellent + 50 * good) / totalNote : 0);
        }

        static List<T> Page<T>(List<T> list, int page)
        {
            int start = Math.Max(0, page - 1) * PageSize;
            return (start >= list.Count) ? new List<T>() : list.GetRange(start, Math.Min(PageSize, list.Count - start));
        }

        static int MaxPage(int count)
        {
            return Math.Max(1, (count + PageSize - 1) / PageSize);
        }

        List<Song> Listed()
        {
            return catalogue.AllSongs().FindAll(s => !s.isHidden);
        }

        _GetMusicInfo MusicInfo(Player p, Song s, byte keyLevel)
        {
            _GetMusicInfo info = new _GetMusicInfo();
            Album album = catalogue.FindAlbum(s.albumIdx);
            info.album_idx = s.albumIdx;
            info.music_idx = s.idx;
            info.purchase_type = s.purchaseType;
            info.album_artist_name = s.artist;
            info.album_asset_idx = album.asset;
            info.title = s.title;
            info.level = s.level;
            info.is_new = s.isNew;
            info.is_hot = s.isHot;
            info.grade = BestGrade(p, s.idx, keyLevel);
            info.isLocked = s.unlockCondition != "";
            return info;
        }

        List<_GetMusicInfo> MusicInfos(Player p, List<Song> songs, byte keyLevel)
        {
            return songs.ConvertAll(s => MusicInfo(p, s, keyLevel));
        }

        /// <summary>
        /// A browsing list's entries: an album with more than one of the songs stands as one album
        /// entry (the list opens it for its songs), a song alone in its album as itself.
        /// </summary>
        List<_GetMusicInfo> ListEntries(Player p, List<Song> songs, byte keyLevel)
        {
            List<_GetMusicInfo> list = new List<_GetMusicInfo>();
            foreach (Song s in songs)
            {
                List<Song> mates = songs.FindAll(x => x.albumIdx == s.albumIdx);
                if (mates.Count == 1)
                    list.Add(MusicInfo(p, s, keyLevel));
                else if (mates[0] == s)
                {
                    Album album = catalogue.FindAlbum(s.albumIdx);
                    _GetMusicInfo info = new _GetMusicInfo();
                    info.album_idx = album.idx;
                    info.music_idx = -1;
                    info.is_album = true;
                    info.title = album.title;
                    info.album_artist_name = album.artist;
                    info.album_asset_idx = album.asset;
                    info.is_new = mates.Exists(x => x.isNew);
                    info.is_hot = mates.Exists(x => x.isHot);
                    list.Add(info);
                }
            }
            return list;
        }

        T FillAlbumInfo<T>(T info, Player p, Song s, byte keyLevel) where T : _GetMusicInfobyAlbumIDX
        {
            Album album = catalogue.FindAlbum(s.albumIdx);
            info.music_idx = s.idx;
            info.music_artist_name_idx = s.artistIdx;
            info.music_artist_name = s.artist;
            info.level = s.level;
            info.title = s.title;
            info.music_asset_idx = s.asset;
            info.album_asset_idx = album.asset;
            info.purchase_type = s.purchaseType;
            info.purchase_cash_cost = s.playCost;
            info.origin_purchase_cost = s.gemCost;
            info.play_gem_cost = s.gemCost;
            info.created_at = album.release;
            info.music_key = s.key;
            int best = Best(p, s.idx, keyLevel);
            info.ranker_best_score = best;
            info.best_ranker_score = best;
            info.grade = BestGrade(p, s.idx, keyLevel);
            info.best_ranker_grade = info.grade;
            info.best_ranker_nickname = p.nickname;
            info.is_new = s.isNew;
            info.is_hot = s.isHot;
            info.music_type = s.type;
            info.isLockMusic = s.unlockCondition != "";
            info.unlockCondition = s.unlockCondition;
            return info;
        }

        L_purchase_music_list PurchaseItem(Song s)
        {
            L_purchase_music_list item = new L_purchase_music_list();
            item.album_idx = s.albumIdx;
            item.music_idx = s.idx;
            item.title = s.title;
            item.purchase_type = s.purchaseType;
            item.purchase_gem_cost = s.gemCost;
            item.purchase_origin_cost = s.gemCost;
            item.album_asset_idx = catalogue.FindAlbum(s.albumIdx).asset;
            item.is_new = s.isNew;
            item.is_hot = s.isHot;
            return item;
        }

        List<Song> ForSale(Player p)
        {
            return Listed().FindAll(s => s.purchaseType != 0 && !p.ownedSongs.Contains(s.idx));
        }

        /// <summary>
        /// Gem price of a chip by its name in the shop list (0 for None or an unknown chip).
        /// </summary>
        int ChipPrice(string name)
        {
            if (string.IsNullOrEmpty(name) || name == "None")
                return 0;
            ShopGameMoney item = catalogue.shopGameMoney.Find(i => i.product_name == name);
            return (item == null) ? 0 : item.price;
        }

        MyAlbum FindMyAlbum(Player p, int idx)
        {
            return p.albums.Find(a => a.idx == idx);
        }

        /// <summary>
        /// Gem price of the next album slot: a free slot is named by a negative index (-1 is the
        /// first), as the album screen reads Album_Cost.
        /// </summary>
        int AlbumPrice(Player p, int preAlbumIdx)
        {
            int index = (preAlbumIdx < 0) ? -preAlbumIdx - 1 : p.albums.Count;
            return catalogue.albumCost[Math.Min(index, catalogue.albumCost.Count - 1)];
        }

        MyAlbum AddAlbum(Player p, string title)
        {
            MyAlbum album = new MyAlbum();
            album.idx = (p.albums.Count == 0) ? 1 : p.albums[p.albums.Count - 1].idx + 1;
            album.title = title;
            p.albums.Add(album);
            return album;
        }

        void AddExp(Player p, long exp, out bool beLevelUp, out List<LevelUpReward> rewards)
        {
            byte before = p.level;
            p.exp += exp;
            p.level = catalogue.LevelOf(p.exp);
            beLevelUp = p.level > before;
            rewards = new List<LevelUpReward>();
            for (int level = before + 1; level <= p.level; ++level)
            {
                LevelUpReward reward = new LevelUpReward();
                reward.now_level = (byte)level;
                reward.name = "Level " + level;
                reward.reward1_Type = 0;
                reward.reward1_value = "0";
                rewards.Add(reward);
            }
            p.levelUpRewards.AddRange(rewards);
        }

        /// <summary>
        /// Keeps the best score of a play and returns whether it is a new record.
        /// </summary>
        bool KeepScore(Player p, int musicIdx, byte keyLevel, int score, byte grade)
        {
            string key = BestKey(musicIdx, keyLevel);
            int best;
            p.bestScores.TryGetValue(key, out best);
            if (score <= best)
                return false;
            p.bestScores[key] = score;
            p.bestGrades[key] = grade;
            return true;
        }

        #endregion

        #region my albums

        void OnAddNewMyAlbum(ClientSession s, C2G_AddNewMyAlbum packet)
        {
            Player p = s.player;
            G2C_AddNewMyAlbumAck ack = new G2C_AddNewMyAlbumAck();
            ack.pre_album_idx = packet.pre_album_idx;
            int price = AlbumPrice(p, packet.pre_album_idx);
            if (p.gem < price)
            {
                ack.return_code = ShortOfGem;
            }
            else
            {
                p.gem -= price;
                MyAlbum album = AddAlbum(p, packet.new_myalbum_title);
                ack.new_myalbum_idx = album.idx;
                ack.new_myalbum_title = album.title;
            }
            ack.result_gem = p.gem;
            s.Send(ack);
        }

        void OnAddNewMyAlbumAndAddMusic(ClientSession s, C2G_AddNewMyAlbumAndAddMusic packet)
        {
            Player p = s.player;
            G2C_AddNewMyAlbumAndAddMusicAck ack = new G2C_AddNewMyAlbumAndAddMusicAck();
            ack.pre_album_idx = packet.pre_album_idx;
            int price = AlbumPrice(p, packet.pre_album_idx);
            if (p.gem < price)
            {
                ack.return_code = ShortOfGem;
            }
            else
            {
                p.gem -= price;
                MyAlbum album = AddAlbum(p, packet.new_myalbum_title);
                album.slots = new int[] { packet.slot1_music_idx, packet.slot2_music_idx, packet.slot3_music_idx, packet.slot4_music_idx, packet.slot5_music_idx,
                    packet.slot6_music_idx, packet.slot7_music_idx, packet.slot8_music_idx, packet.slot9_music_idx, packet.slot10_music_idx };
                ack.new_myalbum_idx = album.idx;
                ack.new_myalbum_title = album.title;
            }
            ack.result_gem = p.gem;
            s.Send(ack);
        }

        void OnTwiceAddMyAlbum(ClientSession s, C2G_TwiceAddMyAlbum packet)
        {
            Player p = s.player;
            G2C_TwiceAddMyAlbumAck ack = new G2C_TwiceAddMyAlbumAck();
            ack.pre_album_idx = packet.pre_album_idx;
            // The first album comes free with the slot bought: the price is the one the album
            // screen shows and checks for the slot.
            int price = AlbumPrice(p, packet.pre_album_idx);
            if (p.gem < price)
            {
                ack.return_code = ShortOfGem;
            }
            else
            {
                p.gem -= price;
                AddAlbum(p, packet.firstAlbum_title);
                MyAlbum album = AddAlbum(p, packet.myalbum_title);
                ack.new_myalbum_idx = album.idx;
                ack.myalbum_title = album.title;
            }
            ack.result_gem = p.gem;
            s.Send(ack);
        }

        void OnRequestMyAlbumList(ClientSession s, C2G_RequestMyAlbumList packet)
        {
            G2C_RequestMyAlbumListAck ack = new G2C_RequestMyAlbumListAck();
            ack.albumList = s.player.albums.ConvertAll(a =>
            {
                _GetMyAlbumInfo info = new _GetMyAlbumInfo();
                info.myalbum_idx = a.idx;
                info.title = a.title;
                info.album_music_idx1 = a.slots[0]; info.album_music_idx2 = a.slots[1]; info.album_music_idx3 = a.slots[2];
                info.album_music_idx4 = a.slots[3]; info.album_music_idx5 = a.slots[4]; info.album_music_idx6 = a.slots[5];
                info.album_music_idx7 = a.slots[6]; info.album_music_idx8 = a.slots[7]; info.album_music_idx9 = a.slots[8];
                info.album_music_idx10 = a.slots[9];
                return info;
            });
            s.Send(ack);
        }

        void OnRequestMyAlbumMusicList(ClientSession s, C2G_RequestMyAlbumMusicList packet)
        {
            G2C_RequestMyAlbumMusicListAck ack = new G2C_RequestMyAlbumMusicListAck();
            ack.myalbum_idx = packet.myalbum_idx;
            ack.musicList = new List<_GetMusicInfobyMyAlbumIDX>();
            MyAlbum album = FindMyAlbum(s.player, packet.myalbum_idx);
            if (album != null)
            {
                foreach (int idx in album.slots)
                {
                    Song song = catalogue.FindSong(idx);
                    if (song == null)
                        continue;
                    _GetMusicInfobyMyAlbumIDX info = FillAlbumInfo(new _GetMusicInfobyMyAlbumIDX(), s.player, song, packet.key_level_type);
                    info.album_idx = song.albumIdx;
                    ack.musicList.Add(info);
                }
            }
            s.Send(ack);
        }

        void OnSetMyAlbumMusicList(ClientSession s, C2G_SetMyAlbumMusicList packet)
        {
            G2C_SetMyAlbumMusicListAck ack = new G2C_SetMyAlbumMusicListAck();
            MyAlbum album = FindMyAlbum(s.player, packet.myalbum_idx);
            if (album == null)
            {
                ack.return_code = Refused;
            }
            else
            {
                album.slots = new int[] { packet.slot1_music_idx, packet.slot2_music_idx, packet.slot3_music_idx, packet.slot4_music_idx, packet.slot5_music_idx,
                    packet.slot6_music_idx, packet.slot7_music_idx, packet.slot8_music_idx, packet.slot9_music_idx, packet.slot10_music_idx };
            }
            s.Send(ack);
        }

        void OnSetMyAlbumNewTitle(ClientSession s, C2G_SetMyAlbumNewTitle packet)
        {
            G2C_SetMyAlbumNewTitleAck ack = new G2C_SetMyAlbumNewTitleAck();
            MyAlbum album = FindMyAlbum(s.player, packet.myalbum_idx);
            if (album == null)
                ack.return_code = Refused;
            else
                album.title = packet.new_myalbum_title;
            s.Send(ack);
        }

        #endregion

        #region music lists

        void OnRequestMusicList(ClientSession s, C2G_RequestMusicList packet)
        {
            List<Song> songs = Listed();
            switch ((MUSIC_LIST_TYPE)packet.list_type)
            {
                case MUSIC_LIST_TYPE.NEW: songs = songs.FindAll(x => x.isNew); break;
                case MUSIC_LIST_TYPE.HOT: songs = songs.FindAll(x => x.isHot); break;
                case MUSIC_LIST_TYPE.FREE: songs = songs.FindAll(x => x.purchaseType == 0); break;
            }
            List<_GetMusicInfo> entries = ListEntries(s.player, songs, packet.key_level_type);
            G2C_RequestMusicListAck ack = new G2C_RequestMusicListAck();
            ack.musicList = Page(entries, packet.page);
            ack.current_page = packet.page;
            ack.max_page = MaxPage(entries.Count);
            s.Send(ack);
        }

        void OnRequestMusicListFilter(ClientSession s, C2G_RequestMusicListFilter packet)
        {
            List<Song> songs = Listed();
            switch ((MUSIC_LIST_FILTER_TYPE)packet.list_type)
            {
                case MUSIC_LIST_FILTER_TYPE.CLASSIC: songs = songs.FindAll(x => x.type == eMusicType.CLASSIC); break;
                case MUSIC_LIST_FILTER_TYPE.ORIGINAL: songs = songs.FindAll(x => x.type == eMusicType.ORIGINAL); break;
                case MUSIC_LIST_FILTER_TYPE.POPSTAGE: songs = songs.FindAll(x => x.type == eMusicType.POPSTAGE || x.type == eMusicType.BOTH_POP); break;
                case MUSIC_LIST_FILTER_TYPE.KPOP: songs = songs.FindAll(x => x.type == eMusicType.KPOP || x.type == eMusicType.BOTH_POP); break;
            }
            G2C_RequestMusicListFilterAck ack = new G2C_RequestMusicListFilterAck();
            ack.musicList = MusicInfos(s.player, Page(songs, packet.page), packet.key_level_type);
            ack.current_page = packet.page;
            ack.max_page = MaxPage(songs.Count);
            s.Send(ack);
        }

        bool Matches(Song song, byte type, string keyword)
        {
            string text;
            switch ((KEYWORD_MUSIC_LIST_TYPE)type)
            {
                case KEYWORD_MUSIC_LIST_TYPE.BY_ARTIST: text = song.artist; break;
                case KEYWORD_MUSIC_LIST_TYPE.BY_ALBUM_TITLE: text = catalogue.FindAlbum(song.albumIdx).title; break;
                default: text = song.title; break;
            }
            return text.IndexOf(keyword ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        void OnRequestMusicListbyKeyword(ClientSession s, C2G_RequestMusicListbyKeyword packet)
        {
            List<Song> songs = Listed().FindAll(x => Matches(x, packet.keyword_music_list_type, packet.keyword));
            G2C_RequestMusicListbyKeywordAck ack = new G2C_RequestMusicListbyKeywordAck();
            ack.musicList = (packet.keyword_music_list_type == (byte)KEYWORD_MUSIC_LIST_TYPE.BY_ALBUM_TITLE)
                ? Page(ListEntries(s.player, songs, packet.key_level_type), packet.page)
                : MusicInfos(s.player, Page(songs, packet.page), packet.key_level_type);
            ack.current_page = packet.page;
            s.Send(ack);
        }

        void OnRequestMusicListbySort(ClientSession s, C2G_RequestMusicListbySort packet)
        {
            Player p = s.player;
            List<Song> songs = Listed();
            Comparison<Song> order;
            switch ((SORT_MUSIC_LIST_TYPE)packet.sort_music_list_type)
            {
                case SORT_MUSIC_LIST_TYPE.DIFFICULT: order = (a, b) => a.level.CompareTo(b.level); break;
                case SORT_MUSIC_LIST_TYPE.ARTIST: order = (a, b) => string.Compare(a.artist, b.artist, StringComparison.OrdinalIgnoreCase); break;
                case SORT_MUSIC_LIST_TYPE.INVENTORY: songs = songs.FindAll(x => p.ownedSongs.Contains(x.idx)); order = (a, b) => string.Compare(a.title, b.title, StringComparison.OrdinalIgnoreCase); break;
                default: order = (a, b) => string.Compare(a.title, b.title, StringComparison.OrdinalIgnoreCase); break;
            }
            songs.Sort(order);
            if (!packet.is_asc)
                songs.Reverse();
            // The first request names the initial to start at ('A' up, 'Z' down): the answer is the
            // page where the titles (artists) from that letter on begin.
            byte page = packet.page;
            SORT_MUSIC_LIST_TYPE type = (SORT_MUSIC_LIST_TYPE)packet.sort_music_list_type;
            if (packet.initial != '\0' && (type == SORT_MUSIC_LIST_TYPE.TITLE || type == SORT_MUSIC_LIST_TYPE.ARTIST))
            {
                char initial = char.ToUpperInvariant(packet.initial);
                int at = songs.FindIndex(x =>
                {
                    char c = char.ToUpperInvariant((type == SORT_MUSIC_LIST_TYPE.ARTIST ? x.artist : x.title)[0]);
                    return packet.is_asc ? c >= initial : c <= initial;
                });
                page = (byte)(Math.Max(0, at) / PageSize + 1);
            }

            // A descending title or artist page goes out in ascending order: the list places such a
            // page last-to-first itself (the difficulty sort is always placed as it comes).
            List<Song> onPage = Page(songs, page);
            if (!packet.is_asc && (type == SORT_MUSIC_LIST_TYPE.TITLE || type == SORT_MUSIC_LIST_TYPE.ARTIST))
                onPage.Reverse();
            G2C_RequestMusicListbySortAck ack = new G2C_RequestMusicListbySortAck();
            ack.musicList = MusicInfos(p, onPage, packet.key_level_type);
            ack.current_page = page;
            ack.max_page = MaxPage(songs.Count);
            s.Send(ack);
        }

        void OnRequestAlbumListbyArtistnameIDX(ClientSession s, C2G_RequestAlbumListbyArtistnameIDX packet)
        {
            List<Song> songs = Listed().FindAll(x => x.artistIdx == packet.artist_name_idx);
            G2C_RequestAlbumListbyArtistnameIDXAck ack = new G2C_RequestAlbumListbyArtistnameIDXAck();
            ack.artist_name_idx = packet.artist_name_idx;
            ack.musicList = MusicInfos(s.player, Page(songs, packet.page), 0);
            ack.current_page = packet.page;
            s.Send(ack);
        }

        void OnRequestBoughtMusicList(ClientSession s, C2G_RequestBoughtMusicList packet)
        {
            Player p = s.player;
            List<Song> songs = catalogue.AllSongs().FindAll(x => p.ownedSongs.Contains(x.idx));
            G2C_RequestBoughtMusicListAck ack = new G2C_RequestBoughtMusicListAck();
            ack.musicList = MusicInfos(p, Page(songs, packet.page), packet.key_level_type);
            ack.current_page = packet.page;
            s.Send(ack);
        }

        void OnRequestHiddenMusicList(ClientSession s, C2G_RequestHiddenMusicList packet)
        {
            List<Song> songs = catalogue.AllSongs().FindAll(x => x.isHidden);
            G2C_RequestHiddenMusicListAck ack = new G2C_RequestHiddenMusicListAck();
            ack.musicList = MusicInfos(s.player, Page(songs, packet.page), packet.key_level_type);
            ack.current_page = packet.page;
            s.Send(ack);
        }

        void OnRequestMusicInfoListbyAlbumIDX(ClientSession s, C2G_RequestMusicInfoListbyAlbumIDX packet)
        {
            Player p = s.player;
            Recharge(p);
            G2C_RequestMusicInfoListbyAlbumIDXAck ack = new G2C_RequestMusicInfoListbyAlbumIDXAck();
            ack.album_idx = packet.album_idx;
            ack.my_coin = p.coin;
            ack.CoinRechargeAt = p.coinRechargeAt;
            ack.list = new List<_GetMusicInfobyAlbumIDX>();
            Album album = catalogue.FindAlbum(packet.album_idx);
            if (album != null)
                foreach (Song song in album.songs)
                    ack.list.Add(FillAlbumInfo(new _GetMusicInfobyAlbumIDX(), p, song, packet.key_level_type));
            s.Send(ack);
        }

        void OnRequestMusicDetailInfo(ClientSession s, C2G_RequestMusicDetailInfo packet)
        {
            Player p = s.player;
            G2C_RequestMusicDetailInfoAck ack = new G2C_RequestMusicDetailInfoAck();
            ack.rankList = new List<_GetRankInfo>();
            Song song = catalogue.FindSong(packet.music_idx);
            Album album = catalogue.FindAlbum(packet.album_idx);
            if (album != null)
            {
                ack.album_title = album.title;
                ack.album_release_date = album.release;
            }
            if (song != null)
            {
                ack.best_score = Best(p, song.idx, packet.key_level_type);
                ack.grade = BestGrade(p, song.idx, packet.key_level_type);
                ack.purchase_type = song.purchaseType;
                ack.purchase_gem_cost = song.gemCost;
                ack.purchase_origin_cost = song.gemCost;
                if (ack.best_score > 0)
                {
                    _GetRankInfo rank = new _GetRankInfo();
                    rank.ranking = 1;
                    rank.ranker_nickname = p.nickname;
                    rank.best_score = ack.best_score;
                    rank.location = string.Empty;
                    rank.ranker_level = p.level;
                    ack.rankList.Add(rank);
                }
            }
            s.Send(ack);
        }

        void OnRequestMusicRankingMyRanking(ClientSession s, C2G_RequestMusicRankingMyRanking packet)
        {
            Player p = s.player;
            G2C_RequestMusicRankingMyRankingAck ack = new G2C_RequestMusicRankingMyRankingAck();
            Song song = catalogue.FindSong(packet.music_idx);
            Album album = catalogue.FindAlbum((int)packet.album_idx);
            if (album != null)
            {
                ack.album_title = album.title;
                ack.album_release_date = album.release;
            }
            if (song != null)
            {
                ack.best_score = Best(p, song.idx, packet.key_level_type);
                ack.top_ranker_nickname = p.nickname;
                ack.top_ranker_best_score = ack.best_score;
                ack.top_ranker_country = string.Empty;
                ack.top_ranker_level = p.level;
                ack.purchase_type = song.purchaseType;
                ack.purchase_gem_cost = song.gemCost;
                ack.origin_purchase_cost = song.gemCost;
            }
            s.Send(ack);
        }

        void OnRequestRandomPlay(ClientSession s, C2G_RequestRandomPlay packet)
        {
            List<Song> songs = Listed();
            Song song = songs[new System.Random().Next(songs.Count)];
            G2C_RequestRandomPlayAck ack = new G2C_RequestRandomPlayAck();
            ack.album_idx = song.albumIdx;
            ack.music_idx = song.idx;
            ack.album_asset_idx = catalogue.FindAlbum(song.albumIdx).asset;
            ack.music_asset_idx = song.asset;
            ack.title = song.title;
            ack.music_artist_name = song.artist;
            ack.purchase_cash_cost = song.playCost;
            ack.music_key = song.key;
            s.Send(ack);
        }

        void OnRequestPromotion(ClientSession s, C2G_RequestPromotion packet)
        {
            G2C_RequestPromotionAck ack = new G2C_RequestPromotionAck();
            ack.promotion_list = catalogue.promotions;
            s.Send(ack);
        }

        #endregion

        #region play

        void StartCostCheck(ClientSession s, int musicIdx, bool isDemo, params string[] chips)
        {
            Player p = s.player;
            Recharge(p);
            G2C_PlayerGameStartCostCheckAck ack = new G2C_PlayerGameStartCostCheckAck();
            Song song = catalogue.FindSong(musicIdx);

            // A live ticket plays without coin; a demo costs nothing.
            int coinCost = (song == null || isDemo || p.ticketExpiredAt > DateTime.Now) ? 0 : song.playCost;
            int gemCost = 0;
            if (!isDemo)
                foreach (string chip in chips)
                    gemCost += ChipPrice(chip);

            if (song == null || (song.purchaseType != 0 && !p.ownedSongs.Contains(song.idx) && !isDemo))
                ack.return_code = Refused;
            else if (p.coin < coinCost)
                ack.return_code = ShortOfCoin;
            else if (p.gem < gemCost)
                ack.return_code = ShortOfGem;
            else
            {
                p.coin -= coinCost;
                p.gem -= gemCost;
                ack.music_bpm = (short)song.bpm;
            }
            ack.coin = p.coin;
            ack.gem = p.gem;
            ack.coinRechargedAt = p.coinRechargeAt;
            s.Send(ack);
        }

        void OnPlayerGameStartCostCheck(ClientSession s, C2G_PlayerGameStartCostCheck packet)
        {
            StartCostCheck(s, packet.music_idx, packet.isDemo, packet.random.ToString(), packet.item1.ToString(), packet.item2.ToString());
        }

        void OnImprovePlayerGameStartCostCheck(ClientSession s, C2G_ImprovePlayerGameStartCostCheck packet)
        {
            StartCostCheck(s, packet.music_idx, packet.isDemo, packet.random, packet.item1, packet.item2);
        }

        void OnSetGameplayResult(ClientSession s, C2G_SetGameplayResult packet)
        {
            Player p = s.player;
            int score = MemoryDefender.deCription_score(packet.score);
            G2C_SetGameplayResultAck ack = new G2C_SetGameplayResultAck();
            Song song = catalogue.FindSong(packet.music_idx);
            Album album = catalogue.FindAlbum(packet.album_idx);
            if (album != null)
            {
                ack.album_title = album.title;
                ack.album_release_date = album.release;
            }
            if (song != null)
            {
                ack.purchase_type = song.purchaseType;
                ack.purchase_gem_cost = song.gemCost;
                ack.purchase_origin_cost = song.gemCost;
            }

            ack.grade = Grade(packet.total_note, packet.excellent_count, packet.good_count);
            if (!packet.isDemo && song != null)
            {
                p.playCount++;
                ack.is_new_record = KeepScore(p, packet.music_idx, packet.key_level_type, score, ack.grade);
                ack.reward_gem = (score > 0) ? 1 : 0;
                ack.reward_exp = score / 10000 + 10;
                p.gem += ack.reward_gem;
                AddExp(p, ack.reward_exp, out ack.beLevelUp, out ack.levelupRewardInfo);
            }
            else
            {
                ack.levelupRewardInfo = new List<LevelUpReward>();
            }

            ack.best_score = Best(p, packet.music_idx, packet.key_level_type);
            ack.top_ranker_nickname = p.nickname;
            ack.top_ranker_level = p.level;
            ack.top_ranker_best_score = ack.best_score;
            ack.top_ranker_country = string.Empty;
            ack.now_coin = p.coin;
            ack.LBS_Response_string = string.Empty;
            ack.LBS_Response_pre_value = packet.LBS_pre_value;
            ack.now_exp = p.exp;
            ack.now_level = p.level;
            ack.next_level_exp = catalogue.NextLevelExp(p.level);
            ack.current_level_exp = catalogue.LevelStartExp(p.level);
            s.Send(ack);
            SendMissionSpot(s, (!packet.isDemo && song != null && ack.grade >= 88) ? 1 : 0);
        }

        void OnSetMyAlbumGameplayResult(ClientSession s, C2G_SetMyAlbumGameplayResult packet)
        {
            Player p = s.player;
            G2C_SetMyAlbumGameplayResultAck ack = new G2C_SetMyAlbumGameplayResultAck();
            ack.list = new List<P_SongAddedGemList>();
            foreach (C2G_AlbumPlayResult result in packet.resultList)
            {
                if (result.isDemo || catalogue.FindSong(result.music_idx) == null)
                    continue;
                int score = MemoryDefender.deCription_score(result.score);
                P_SongAddedGemList added = new P_SongAddedGemList();
                added.music_idx = result.music_idx;
                added.grade = Grade(result.total_note, result.excellent_count, result.good_count);
                KeepScore(p, result.music_idx, packet.key_level_type, score, added.grade);
                added.added_gem = (score > 0) ? 1 : 0;
                added.added_exp = score / 10000 + 10;
                ack.list.Add(added);
                ack.added_gem += added.added_gem;
                ack.added_exp += added.added_exp;
            }
            p.playCount += ack.list.Count;
            p.gem += ack.added_gem;
            ack.reward_exp = ack.added_exp;
            AddExp(p, ack.added_exp, out ack.beLevelUp, out ack.levelupRewardInfo);
            ack.now_exp = p.exp;
            ack.now_level = p.level;
            ack.next_level_exp = catalogue.NextLevelExp(p.level);
            ack.current_level_exp = catalogue.LevelStartExp(p.level);
            s.Send(ack);
            SendMissionSpot(s, ack.list.FindAll(x => x.grade >= 88).Count);
        }

        #endregion

        #region player and shop

        void OnGetRefreshedMyInfo(ClientSession s, C2G_GetRefreshedMyInfo packet)
        {
            Player p = s.player;
            Recharge(p);
            G2C_GetRefreshedMyInfoAck ack = new G2C_GetRefreshedMyInfoAck();
            ack.gem = p.gem;
            ack.coin = p.coin;
            ack.expoint = p.exp;
            ack.rechargeAt = p.coinRechargeAt;
            ack.ticket_expired_at = p.ticketExpiredAt;
            ack.free_ticket_at = p.freeTicketAt;
            ack.server_time = DateTime.Now;
            ack.account_state = p.accountFlag;
            ack.email_address = p.email ?? string.Empty;	// a guest has none: sent empty, as the screens show it
            ack.player_nickname = p.nickname;
            ack.player_level = p.level;
            ack.player_maxLadderLevel = p.level;
            ack.player_exp = p.exp;
            ack.current_level_need_exp = catalogue.LevelStartExp(p.level);
            ack.next_level_exp = catalogue.NextLevelExp(p.level);
            ack.level_name = "Level " + p.level;
            ack.maxLadder_name = ack.level_name;
            s.Send(ack);
        }

        void OnRequestPlayerSimplyInfo(ClientSession s, C2G_RequestPlayerSimplyInfo packet)
        {
            Player p = s.player;
            Recharge(p);
            G2C_RequestPlayerSimplyInfoAck ack = new G2C_RequestPlayerSimplyInfoAck();
            ack.cash = p.cash;
            ack.gem = p.gem;
            ack.coin = p.coin;
            ack.coin_recharge_at = p.coinRechargeAt;
            ack.ticket_expired_at = p.ticketExpiredAt;
            s.Send(ack);
        }

        void OnGameConfigSettings(ClientSession s, C2G_GameConfigSettings packet)
        {
            G2C_GameConfigSettings ack = new G2C_GameConfigSettings();
            ack.isUseLifeGauge = true;
            ack.ownCountry = "KR";
            ack.isWebPurchase = catalogue.webPurchase;
            ack.review_interval = 5;
            ack.review_reward = 1;
            s.Send(ack);
        }

        // Takes the pack's cash price when the player has it: the return code, 0 when paid.
        int PayCash(Player p, ShopCashItemType kind, int id, out CashPack pack)
        {
            pack = catalogue.FindPack(kind, id);
            if (pack == null) return Refused;
            if (p.cash < pack.cash) return ShortOfCash;
            p.cash -= pack.cash;
            return 0;
        }

        void OnBuyCashToCoin(ClientSession s, C2G_BuyCashToCoin packet)
        {
            Player p = s.player;
            G2C_BuyCashToCoinAck ack = new G2C_BuyCashToCoinAck();
            CashPack pack;
            ack.return_code = PayCash(p, ShopCashItemType.Coin, (int)packet.coinType, out pack);
            if (ack.return_code == 0) p.coin += pack.amount;
            ack.cash = p.cash;
            ack.coin = p.coin;
            s.Send(ack);
        }

        void OnBuyCashToGem(ClientSession s, C2G_BuyCashToGem packet)
        {
            Player p = s.player;
            G2C_BuyCashToGemAck ack = new G2C_BuyCashToGemAck();
            CashPack pack;
            ack.return_code = PayCash(p, ShopCashItemType.Gem, (int)packet.gemType, out pack);
            if (ack.return_code == 0) p.gem += pack.amount;
            ack.cash = p.cash;
            ack.gem = p.gem;
            s.Send(ack);
        }

        void OnBuyCashToItem(ClientSession s, C2G_BuyCashToItem packet)
        {
            Player p = s.player;
            G2C_BuyCashToItemAck ack = new G2C_BuyCashToItemAck();
            CashPack pack;
            ack.return_code = PayCash(p, ShopCashItemType.Ticket, (int)packet.ticketType, out pack);
            if (ack.return_code == 0)
            {
                // The ticket (days) runs on from now or from its current end.
                DateTime from = (p.ticketExpiredAt > DateTime.Now) ? p.ticketExpiredAt : DateTime.Now;
                p.ticketExpiredAt = from.AddDays(pack.amount);
            }
            ack.cash = p.cash;
            ack.ticket_expired_at = p.ticketExpiredAt;
            s.Send(ack);
        }

        // The store's and the inventory's pages count from 1 (their first container asks for page 1).
        void OnPurchaseList(ClientSession s, C2G_PurchaseList packet)
        {
            List<Song> songs = ForSale(s.player);
            if (packet.purchase_type != 0)
                songs = songs.FindAll(x => x.purchaseType == packet.purchase_type);
            G2C_PurchaseListAck ack = new G2C_PurchaseListAck();
            ack.page = packet.page;
            ack.purchase_list = Page(songs, packet.page).ConvertAll(PurchaseItem);
            s.Send(ack);
        }

        void OnPurchaseListByKeyword(ClientSession s, C2G_PurchaseListByKeyword packet)
        {
            List<Song> songs = ForSale(s.player).FindAll(x => Matches(x, (byte)KEYWORD_MUSIC_LIST_TYPE.BY_MUSIC_TITLE, packet.keyword) || Matches(x, (byte)KEYWORD_MUSIC_LIST_TYPE.BY_ARTIST, packet.keyword));
            G2C_PurchaseListByKeywordAck ack = new G2C_PurchaseListByKeywordAck();
            ack.page = packet.page;
            ack.purchase_list = Page(songs, packet.page).ConvertAll(PurchaseItem);
            s.Send(ack);
        }

        void OnPurchaseMusic(ClientSession s, C2G_PurchaseMusic packet)
        {
            Player p = s.player;
            G2C_PurchaseMusicAck ack = new G2C_PurchaseMusicAck();
            Song song = catalogue.FindSong(packet.music_idx);
            // Purchase type 1 is paid in coins, 2 in gems, both at the song's gemCost.
            bool byCoin = song != null && song.purchaseType == 1;
            if (song == null || p.ownedSongs.Contains(song.idx))
                ack.return_code = Refused;
            else if ((byCoin ? p.coin : p.gem) < song.gemCost)
                ack.return_code = byCoin ? ShortOfCoin : ShortOfGem;
            else
            {
                if (byCoin)
                    p.coin -= song.gemCost;
                else
                    p.gem -= song.gemCost;
                p.ownedSongs.Add(song.idx);
            }
            ack.now_coin = p.coin;
            ack.now_gem = p.gem;
            s.Send(ack);
        }

        void OnPurchaseInventory(ClientSession s, C2G_PurchaseInventory packet)
        {
            Player p = s.player;
            List<Song> songs = catalogue.AllSongs().FindAll(x => p.ownedSongs.Contains(x.idx));
            G2C_PurchaseInventoryAck ack = new G2C_PurchaseInventoryAck();
            ack.page = packet.page;
            ack.list = Page(songs, packet.page).ConvertAll(x =>
            {
                L_MusicList_Purchase_Inventory item = new L_MusicList_Purchase_Inventory();
                item.album_idx = x.albumIdx;
                item.music_idx = x.idx;
                item.artist_name = x.artist;
                item.album_asset_idx = catalogue.FindAlbum(x.albumIdx).asset;
                item.title = x.title;
                item.valid_count = 1;
                return item;
            });
            s.Send(ack);
        }

        void OnRequestReviewWrite(ClientSession s, C2G_RequestReviewWrite packet)
        {
            Player p = s.player;
            G2C_RequestReviewWriteAck ack = new G2C_RequestReviewWriteAck();
            ack.point = p.coin;
            s.Send(ack);
        }

        void OnRequestAccountRegist(ClientSession s, C2G_RequestAccountRegist packet)
        {
            Player p = s.player;
            G2C_RequestAccountRegistAck ack = new G2C_RequestAccountRegistAck();
            ack.user_id = packet.user_id;
            // The conversion codes MyAccountProfile shows: 50105 the ID is taken, 50104 the e-mail.
            if (server.players.Exists(x => x != p && x.loginId == packet.user_id))
                ack.return_code = 50105;
            else if (server.players.Exists(x => x != p && x.email == packet.user_email))
                ack.return_code = 50104;
            else
            {
                p.loginId = packet.user_id;
                p.password = packet.user_pw;
                p.email = packet.user_email;
                p.accountFlag = 3;
            }
            s.Send(ack);
        }

        #endregion

        #region outside payments: never confirmed by the stand-in

        void OnBuyCashItem(ClientSession s, C2G_BuyCashItem packet)
        {
            Player p = s.player;
            G2C_BuyCashItemAck ack = new G2C_BuyCashItemAck();
            ShopCashItem item = catalogue.shopCashItems.Find(i => i.product_id == packet.product_id);
            ack.type = (item == null) ? ShopCashItemType.Cash : item.type;
            ack.post_process = packet.post_process;
            ack.status = 1;
            ack.added_cash = p.cash;
            ack.added_ticket_expired_at = p.ticketExpiredAt;
            s.Send(ack);
        }

        void OnNineOneComPurchase(ClientSession s, C2G_NineOneComPurchase packet)
        {
            G2C_NineOneComPurchaseAck ack = new G2C_NineOneComPurchaseAck();
            ack.point = s.player.coin;
            ack.gem = s.player.gem;
            ack.ticket_expired_at = s.player.ticketExpiredAt;
            ack.return_code = Refused;
            s.Send(ack);
        }

        void OnAlipayPurchase(ClientSession s, C2G_AlipayPurchase packet)
        {
            G2C_AlipayPurchaseAck ack = new G2C_AlipayPurchaseAck();
            ack.point = s.player.coin;
            ack.gem = s.player.gem;
            ack.ticket_expired_at = s.player.ticketExpiredAt;
            s.Send(ack);
        }

        void OnChinaMobilePurchase(ClientSession s, C2G_ChinaMobilePurchase packet)
        {
            G2C_ChinaMobilePurchaseAck ack = new G2C_ChinaMobilePurchaseAck();
            ack.point = s.player.coin;
            ack.gem = s.player.gem;
            ack.ticket_expired_at = s.player.ticketExpiredAt;
            s.Send(ack);
        }

        void OnThreeSixZeroPurchase(ClientSession s, C2G_ThreeSixZeroPurchase packet)
        {
            G2C_ThreeSixZeroPurchaseAck ack = new G2C_ThreeSixZeroPurchaseAck();
            ack.point = s.player.coin;
            ack.gem = s.player.gem;
            ack.ticket_expired_at = s.player.ticketExpiredAt;
            s.Send(ack);
        }

        void OnRequestChinaMobileCpparam(ClientSession s, C2G_RequestChinaMobileCpparam packet)
        {
            G2C_RequestChinaMobileCpparamAck ack = new G2C_RequestChinaMobileCpparamAck();
            ack.cpParam = DateTime.Now.Ticks;
            s.Send(ack);
        }

        void OnRequestChinaMobilePayment(ClientSession s, C2G_RequestChinaMobilePayment packet)
        {
            G2C_RequestChinaMobilePaymentAck ack = new G2C_RequestChinaMobilePaymentAck();
            ack.return_code = Refused;
            ack.point = s.player.coin;
            ack.gem = s.player.gem;
            s.Send(ack);
        }

        #endregion
    }
}
