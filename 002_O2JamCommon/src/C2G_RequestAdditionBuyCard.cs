/*
 * Sends the open slot number together with a mission type for each of the three slots.
 */
using BRIVONOR;

//toy
[PacketAttribute(PID_C2G.RequestAdditionBuyCard)]
public class C2G_RequestAdditionBuyCard
{
	public byte open_slot;		//입양 가능한 슬롯번호
	public eMissionType slot1_type;
	public eMissionType slot2_type;
	public eMissionType slot3_type;
};
