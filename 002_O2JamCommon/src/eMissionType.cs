/// <summary>
/// A byte-backed enum with the same fifteen names and values 0 to 14 as eLevelRewardType.
/// </summary>
public enum eMissionType : byte
{
	NONE,
	GUITAR,		//1
	KEYBOARD,	//2
	DRUM,		//3
	MIKE,		//4

	GEM,		//5	
	POINT,		//6
	TICKET,		//7
	EXP,		//8
	EVENT1,		//9
	EVENT2,		//10
	EVENT3,		//11
	EVENT4,		//12
	EVENT,		//13
	HIDDENSONG,	//14
}
