// Stand-in for the game server's mission requests (RequestMyMissionInfo, RequestAdditionBuyCard):
// four card slots per player; drawing a card costs a gem and counts it in its slot.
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
            const int price = 1;
            if (p.gem < price)
            {
                ack.return_code = ShortOfGem;
            }
            else
            {
                // The open slot's card is drawn and counted.
                p.gem -= price;
                int slot = Math.Max(0, Math.Min(p.missionCounts.Length - 1, packet.open_slot));
                if (p.missionCounts[slot] < 255)
                    p.missionCounts[slot]++;
                ack.reward_info = new DropInfo();
                ack.reward_info.itemType = (eMissionType)(slot + 1);
                ack.reward_info.item_value = 1;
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
