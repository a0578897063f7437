/// <summary>
/// Kinds of node in a .not chart file's tree, as O2NotReader reads them.
/// </summary>
public enum MNODE_TYPE : uint
{
	MNODE_NOTE = 0,
	MNODE_GROUP = 1,
	MNODE_GRID = 2,
	MNODE_TUNE = 3,
	MNODE_TYPE = 4,
	MNODE_STAGE = 5,
	MNODE_MODE = 6,
	MNODE_ROOT = 7,
}
