/// <summary>
/// Format tags and version numbers for the OJM sound file family: three extension strings, each
/// paired with a version constant, plus chart channel, note, node and play type codes.
/// </summary>
public static class O2JAMDefine
{
    public const string OJM_EXTSTR_30 = "M30";
    public const string OJM_EXTSTR_29 = "OMC";
    public const string OJM_EXTSTR_20 = "OJM";
    /// <summary>
    /// AUTO and UNKNOWN are both 0, so a version value alone cannot tell them apart.
    /// </summary>
    public const int OJM_VERSION_AUTO = 0;
    public const int OJM_VERSION_UNKNOWN = 0;
    public const int OJM_VERSION_20 = 0x20000;
    public const int OJM_VERSION_29 = 0x20009;
    public const int OJM_VERSION_30 = 0x30000;
}

public enum ENOTECHANNEL
{
    eCHANNEL_TEMPO = 0,
    eCHANNEL_SPEED = 1,
    eCHANNEL_NOTE = 2,
    eCHANNEL_AUTO = 3,
}

public enum ENOTETYPE
{
    eTYPE_NOTE = 0,
    eTYPE_LONGNOTE = 1,
    eTYPE_LONGNOTESTART = 2,
    eTYPE_LONGNOTEEND = 3,
    /// <summary>
    /// On a sound lane the chart stores a long sound (background music) as a start and an end, as
    /// the .not reader writes it: the start plays the clip and the end plays nothing.
    /// </summary>
    eTYPE_PLAY_BGM = 2,
    eTYPE_PLAY_SOUND_END = 3,
}

internal enum NFVI_KEY
{
    NFVI_KEY_LENGTH = 0,
    NFVI_KEY_PLAYTIME = 1,
    CNT_NFVI_KEY = 2,
}

internal enum NFVI_TEMPO
{
    NFVI_TEMPO_VAL = 0,
    CNT_NFVI_TEMPO = 1,
}

internal enum ALMEVIA_NFVT_SPEED
{
    NFVI_SPEED_VAL = 0,
    CNT_NFVI_SPEED = 1,
}

/// <summary>
/// The last three members reuse 0, 1 and 2, so they alias NIVI_KEY_SOUNDNO, NIVI_KEY_SOUNDBUFF and
/// NIVI_KEY_VOL; Enum.ToString on such a value may return either name.
/// </summary>
public enum NIVI_KEY
{
    NIVI_KEY_SOUNDNO = 0,
    NIVI_KEY_SOUNDBUFF = 1,
    NIVI_KEY_VOL = 2,
    NIVI_KEY_PAN = 3,
    CNT_NIVI_KEY = 4,
    NFVI_KEY_LENGTH = 0,
    NFVI_KEY_PLAYTIME = 1,
    CNT_NFVI_KEY2 = 2,
}

public enum NODETYPE
{
    NODETYPE_NOTE = 0,
    NODETYPE_NGRP = 1,
    NODETYPE_GRID = 2,
    NODETYPE_TUNE = 3,
    NODETYPE_TYPE = 4,
    NODETYPE_STAGE = 5,
    NODETYPE_MODE = 6,
    NODETYPE_ROOT = 7,
    CNT_NODETYPE = 8,
}

public enum NOTEMODE
{
    NOTEMODE_PLAY = 0,
    NOTEMODE_MUTE = 1,
    NOTEMODE_DISABLE = 2,
    CNT_NOTEMODE = 3,
}

public enum NOTETYPE
{
    NOTETYPE_KEY = 0,
    NOTETYPE_EXKEY = 1,
    NOTETYPE_WRONG = 2,
    NOTETYPE_TEMPO = 3,
    NOTETYPE_SPEED = 4,
    NOTETYPE_LONGEND = 5,
    CNT_NOTETYPE = 6,
    /// <summary>
    /// CNT_NOTETYPE_SND is 3, the count of KEY, EXKEY and WRONG at the front; CNT_NOTETYPE counts
    /// all six.
    /// </summary>
    CNT_NOTETYPE_SND = 3,
}

public enum PLAYTYPE
{
    PLAYTYPE_PLAY = 0,
    PLAYTYPE_AUTO = 1,
    CNT_PLAYTYPE = 2,
}
