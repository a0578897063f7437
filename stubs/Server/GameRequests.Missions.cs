// Stand-in for the game server's mission requests (RequestMyMissionInfo, RequestAdditionBuyCard)
// and the mission spot sent after each result: a weekly mission of four items; each cleared song
// collects a word, and every fifth word opens the reward game on the mission's drops, two free
// cards with the items the player holds fewest of; buying the third, gold card costs a coin and
// draws the first item none of the open cards shows, counted in that item's slot.
using System;
using System.Collections.Generic;
using BRIVONOR;

namespace ServerStandIn
{
    public partial class GameRequests
    {
        partial void AddMissionHandlers(PacketHandlerManager<ClientSession> m)
        {
            m.AddHandler<C2G_RequestAdditionBuyCard>(OnRequestAdditionBuyCard);
            m.AddHandler<C2G_RequestMyMissionInfo>(OnRequestMyMissionInfo);
        }

        const int GoldCardPrice = 1;
        const int WordsPerReward = 5;
        const int FreeCards = 2;

        Reward MissionReward()
        {
            Reward reward = new Reward();
            reward.reward_value = 10;
            reward.reward_description = "Collect four cards";
            reward.reward_Type = eMissionType.GEM;
            reward.need_count_item1 = 1;
            reward.need_count_item2 = 1;
            reward.need_count_item3 = 1;
            reward.need_count_item4 = 1;
            reward.event_Runtime = 7 * 24;
            return reward;
        }

        List<MyMissionInfo> MissionInfos(Player p)
        {
            List<MyMissionInfo> list = new List<MyMissionInfo>();
            for (int i = 0; i < p.missionCounts.Length; ++i)
            {
                MyMissionInfo info = new MyMissionInfo();
                info.itemType = (eMissionType)(i + 1);
                info.item_count = p.missionCounts[i];
                list.Add(info);
            }
            return list;
        }

        DateTime NextReset()
        {
            return DateTime.Today.AddDays(7 - (int)DateTime.Today.DayOfWeek);
        }

        /// <summary>
        /// After a result: the words the cleared songs collected (the step on the board of five,
        /// 5 when a row is full) and, when a row filled up, the drops counted at once.
        /// </summary>
        void SendMissionSpot(ClientSession s, int cleared)
        {
            Player p = s.player;
            int before = p.missionWords;
            p.missionWords += cleared;
            List<DropInfo> drops = new List<DropInfo>();
            bool reward = p.missionWords / WordsPerReward > before / WordsPerReward;
            for (int i = 0; reward && i < FreeCards; ++i)
            {
                int slot = 0;
                for (int k = 1; k < p.missionCounts.Length; ++k)
                    if (p.missionCounts[k] < p.missionCounts[slot])
                        slot = k;
                if (p.missionCounts[slot] < 255)
                    p.missionCounts[slot]++;
                drops.Add(new DropInfo { itemType = (eMissionType)(slot + 1), item_value = 1, item_image = "item_" + (slot + 1) });
            }
            s.Send(new G2C_PlayerMissionSpot
            {
                player_step = (byte)((p.missionWords == 0) ? 0 : (p.missionWords - 1) % WordsPerReward + 1),
                forward_count = (byte)cleared, isReward = reward, cardRewardInfo = drops,
                goldcard_price = GoldCardPrice, goldcard_price_type = eMissionType.POINT,
                missionInfo = MissionReward(), nextResetTime = NextReset(), myMissionInfo = MissionInfos(p),
                isComplete = Array.TrueForAll(p.missionCounts, c => c > 0),
                gem = p.gem, point = p.coin, free_ticket_at = p.freeTicketAt, exp = p.exp
            });
        }

        void OnRequestMyMissionInfo(ClientSession s, C2G_RequestMyMissionInfo packet)
        {
            G2C_RequestMyMissionInfoAck ack = new G2C_RequestMyMissionInfoAck();
            ack.missionInfo = MissionReward();
            ack.nextResetTime = NextReset();
            ack.myMissionInfo = MissionInfos(s.player);
            ack.is_Completed = Array.TrueForAll(s.player.missionCounts, c => c > 0);
            s.Send(ack);
        }

        void OnRequestAdditionBuyCard(ClientSession s, C2G_RequestAdditionBuyCard packet)
        {
            Player p = s.player;
            G2C_RequestAdditionBuyCardAck ack = new G2C_RequestAdditionBuyCardAck();
            if (p.coin < GoldCardPrice)
            {
                ack.return_code = ShortOfCoin;
            }
            else
            {
                p.coin -= GoldCardPrice;
                eMissionType[] open = { packet.slot1_type, packet.slot2_type, packet.slot3_type };
                int slot = 0;
                while (slot < p.missionCounts.Length - 1 && Array.IndexOf(open, (eMissionType)(slot + 1)) >= 0)
                    ++slot;
                if (p.missionCounts[slot] < 255)
                    p.missionCounts[slot]++;
                ack.reward_info = new DropInfo();
                ack.reward_info.itemType = (eMissionType)(slot + 1);
                ack.reward_info.item_value = 1;
                ack.reward_info.item_image = "item_" + (slot + 1);
            }
            ack.missionInfo = MissionReward();
            ack.nextResetTime = NextReset();
            ack.myMissionInfo = MissionInfos(p);
            ack.is_Compelte = Array.TrueForAll(p.missionCounts, c => c > 0);
            ack.gem = p.gem;
            ack.point = p.coin;
            ack.free_ticket_at = p.freeTicketAt;
            ack.exp = p.exp;
            s.Send(ack);
        }
    }
}
