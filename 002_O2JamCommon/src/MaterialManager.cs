/*
 * Attaches textures to inspector-assigned materials at run time, reading each image by material
 * name from the _MaterialImages resource folder through BytesImage.Load, with a "-half" variant
 * when GlobalData.IsHD() is false. One main material set is tracked in m_infMain and any number of
 * sub sets in m_lstinfSub; switching the main set unloads the current sub sets and empties the
 * list. Before any texture is loaded, GetMaterial picks the inspector array for the enum value and
 * swaps each entry in place for a same-named material from the current language's pack. Unloading
 * destroys each texture with DestroyImmediate and clears the material's mainTexture.
 */
using UnityEngine;

public class MaterialManager : O2Singleton<MaterialManager>
{
	[System.Serializable]
	public class MaterialPack
	{
		public Material[] materials;
	}
	/// <summary>
	/// Indexed by language in GetLocalizeMaterial: element 0 is used for Korean and element 1 for
	/// English, so the array needs two packs before English can be active.
	/// </summary>
	public MaterialPack[] m_LocalizeMaterials = new MaterialPack[]{};
	private static readonly string IMAGE_RESOURCE_PATH = "_MaterialImages";

	public Material[]	m_Main_MainContents = new Material[]{};
	public Material[]	m_Sub_Christmas_MainContents = new Material[]{};
	public Material[]	m_Sub_MainContents = new Material[]{};
	public Material[]	m_Sub_Store = new Material[]{};
	public Material[]	m_Sub_MyInfo = new Material[]{};
	public Material[]	m_Sub_Option = new Material[]{};
	public Material[]	m_Sub_TutorialTitle_L_En = new Material[]{};
	public Material[]	m_Sub_TutorialTitle_L_Kr = new Material[]{};
	public Material[]	m_Sub_TutorialTitle_P_En = new Material[]{};
	public Material[]	m_Sub_TutorialTitle_P_Kr = new Material[]{};
	public Material[]	m_Sub_TutorialChip_L_En = new Material[]{};
	public Material[]	m_Sub_TutorialChip_L_Kr = new Material[]{};
	public Material[]	m_Sub_TutorialChip_P_En = new Material[]{};
	public Material[]	m_Sub_TutorialChip_P_Kr = new Material[]{};
	public Material[]	m_Sub_MissingReward = new Material[]{};

	public class MAININFO
	{
		public GlobalEnum.MainMaterialType	eMainType;
		public Material[]					aMaterial;
	}
	MAININFO								m_infMain = new MAININFO( );

	public class SUBINFO
	{
		public GlobalEnum.SubMaterialType	eSubType;
		public Material[]					aMaterial;
	}
	/// <summary>
	/// Sub sets loaded since the last main switch, at most one entry per SubMaterialType because
	/// LoadSubType skips types already present.
	/// </summary>
	System.Collections.Generic.List<SUBINFO> m_lstinfSub = new System.Collections.Generic.List<SUBINFO>( );

	/// <summary>
	/// Keyed by material name of the incoming main set; false means seeded only, true means UnLoad
	/// of the main set has released that name, which LoadMainType then reads to skip the texture
	/// load.
	/// </summary>
	System.Collections.Generic.Dictionary<string, bool> m_dctAlreadyLoadMaterial = new System.Collections.Generic.Dictionary<string, bool>( );

	protected override void DoAwake( )
	{
		base.DoAwake( );
	}

	public void LoadMainType( GlobalEnum.MainMaterialType _eMainType )
	{
		if ( _eMainType == m_infMain.eMainType || _eMainType == GlobalEnum.MainMaterialType.None )
		{
			Debug.Log( "already load main material - : " + _eMainType.ToString( ) );
			return ;
		}

		// The name table is rebuilt on every switch; AddAlreadyLoadMaterialName uses
		// Dictionary.Add, so two materials with the same name in the main array throw
		// ArgumentException here.
		m_dctAlreadyLoadMaterial.Clear( );
		AddAlreadyLoadMaterialName(_eMainType);

		UnLoad( _eMainType );

		// Passing false keeps the entries in place: removing from m_lstinfSub inside this foreach
		// would throw InvalidOperationException, so the list is emptied in one step after the
		// loop.
		foreach ( SUBINFO subinfo in m_lstinfSub )
		{
			UnLoad( subinfo.eSubType , false );
		}

		m_infMain.eMainType = _eMainType;
		m_lstinfSub.Clear( );

		// GetMaterial returns the inspector array itself, already localized, and it is stored as
		// the main set after the loop, so later unloads act on the same Material objects.
		Material[] arrMaterial = GetMaterial( m_infMain.eMainType );
		foreach ( Material material in arrMaterial )
		{
			if ( !IsLoadMaterialName(material.name) )
			{
				LoadMaterialTexture( material , GlobalData.IsHD( ) );
			}
		}
		m_infMain.aMaterial = arrMaterial;
	}

	public void LoadSubType( GlobalEnum.SubMaterialType _eSubType )
	{
		bool bIsAlreadLoad = false;
		foreach ( SUBINFO subinfo in m_lstinfSub )
		{
			if ( subinfo.eSubType == _eSubType )
			{
				bIsAlreadLoad = true;
				break ;
			}
		}

		if ( bIsAlreadLoad || _eSubType == GlobalEnum.SubMaterialType.None )
		{
			Debug.Log( "already load sub material - : " + _eSubType.ToString( ) );
			return ;
		}

		// The texture loads sit between a pair of BlockInput calls; if a load throws, the second
		// call is not reached. No name table is consulted here, so every material of the set gets
		// a fresh texture.
		GUI_Main guiMain = GUI_Main.Instance;
		guiMain.BlockInput( true , true , true );
		Material[] arrMaterial = GetMaterial( _eSubType );
		foreach ( Material material in arrMaterial )
		{
			LoadMaterialTexture( material , GlobalData.IsHD( ) );
		}
		SUBINFO infSub = new SUBINFO( );
		infSub.eSubType = _eSubType;
		infSub.aMaterial = arrMaterial;
		m_lstinfSub.Add( infSub );
		guiMain.BlockInput( false , false , true );
	}

	private void LoadMaterialTexture( Material _Material , bool _bIsHD )
	{
		// Example: a material named Title with HD off reads _MaterialImages/Title-half; with HD on
		// it reads _MaterialImages/Title.
		string strAdd = _bIsHD ? string.Empty : "-half";
		Texture2D texture = BytesImage.Load( IMAGE_RESOURCE_PATH + "/" + _Material.name + strAdd );
		_Material.mainTexture = texture;
		Debug.Log( string.Format( IMAGE_RESOURCE_PATH + "/" + _Material.name + strAdd , new object[]{} ) );
	}

	public void UnLoad( GlobalEnum.MainMaterialType _eMainType )
	{
		// Only the currently loaded main type can be unloaded; any other type, None, or a set with
		// no material array just logs and returns.
		if ( _eMainType != m_infMain.eMainType || _eMainType == GlobalEnum.MainMaterialType.None || m_infMain.aMaterial == null )
		{
			Debug.Log( "UnLoad <" + _eMainType.ToString( ) + "> Main Material failed..." );
			return ;
		}

		// Only materials whose names are in m_dctAlreadyLoadMaterial lose their texture here, and
		// those names are flagged true as a side effect of the check.
		foreach ( Material material in m_infMain.aMaterial )
		{
			if ( IsAlreadyLoadMaterialName(material.name) )
			{
				UnloadMaterialTextures( material );
			}
		}

		m_infMain.eMainType = GlobalEnum.MainMaterialType.None;
		m_infMain.aMaterial = null;
	}

	public void UnLoad( GlobalEnum.SubMaterialType _eSubType , bool _bIsRemove = true )
	{
		SUBINFO infSub = null;
		bool bIsAlreadLoad = false;
		foreach ( SUBINFO subinfo in m_lstinfSub )
		{
			if ( subinfo.eSubType == _eSubType )
			{
				bIsAlreadLoad = true;
				infSub = subinfo;
				break ;
			}
		}
		
		// The search stops at the first matching entry; a type that is not in the list logs and
		// returns without touching anything.
		if ( !bIsAlreadLoad || _eSubType == GlobalEnum.SubMaterialType.None )
		{
			Debug.Log( "UnLoad <" + _eSubType.ToString( ) + "> Sub Material failed..." );
			return ;
		}

		foreach ( Material material in infSub.aMaterial )
		{
			UnloadMaterialTextures( material );
		}

		if ( _bIsRemove )
		{
			m_lstinfSub.Remove( infSub );
		}
		else
		{
			// A kept entry becomes None with no materials, so a later search for this type will
			// not find it.
			infSub.eSubType = GlobalEnum.SubMaterialType.None;
			infSub.aMaterial = null;
		}
	}

	private void UnloadMaterialTextures( Material _Material )
	{
		Debug.Log( "UnLoad " + _Material.ToString( ) + " Material" );
		// DestroyImmediate frees the texture at once rather than at frame end, so any other
		// material pointing at the same texture loses it too.
		DestroyImmediate( _Material.mainTexture );
		_Material.mainTexture = null;
		_Material = null;
	}

	private Material[] GetMaterial( GlobalEnum.MainMaterialType _eMainType )
	{
		Material[] arrMaterial = null;

		// Only MainContents has an array here; any other value leaves arrMaterial null and the
		// Length read below throws NullReferenceException.
		switch ( _eMainType )
		{
			case GlobalEnum.MainMaterialType.MainContents :
				arrMaterial = m_Main_MainContents;
				break ;
		}
		// Each slot of the serialized field is overwritten through ref, so the localized material
		// stays in the field for later calls.
		for (int i=0; i<arrMaterial.Length; ++i){
			GetLocalizeMaterial(ref arrMaterial[i]);
		}

		return arrMaterial;
	}

	private Material[] GetMaterial( GlobalEnum.SubMaterialType _eSubType )
	{
		Material[] arrMaterial = null;
		switch ( _eSubType )
		{
			case GlobalEnum.SubMaterialType.MainContents :
				arrMaterial = m_Sub_MainContents;
				break ;
			case GlobalEnum.SubMaterialType.Christmas_MainContents :
				arrMaterial = m_Sub_Christmas_MainContents;
				break ;
			case GlobalEnum.SubMaterialType.Store :
				arrMaterial = m_Sub_Store;
				break ;
			case GlobalEnum.SubMaterialType.MyInfo :
				arrMaterial = m_Sub_MyInfo;
				break ;
			case GlobalEnum.SubMaterialType.Option :
				arrMaterial = m_Sub_Option;
				break ;
			case GlobalEnum.SubMaterialType.Tutorial_Title_L_En :
				arrMaterial = m_Sub_TutorialTitle_L_En;
				break ;
			case GlobalEnum.SubMaterialType.Tutorial_Title_P_En :
				arrMaterial = m_Sub_TutorialTitle_P_En;
				break ;
			case GlobalEnum.SubMaterialType.Tutorial_Title_L_Kr :
				arrMaterial = m_Sub_TutorialTitle_L_Kr;
				break ;
			case GlobalEnum.SubMaterialType.Tutorial_Title_P_Kr :
				arrMaterial = m_Sub_TutorialTitle_P_Kr;
				break ;
			case GlobalEnum.SubMaterialType.Tutorial_Chip_L_En :
				arrMaterial = m_Sub_TutorialChip_L_En;
				break ;
			case GlobalEnum.SubMaterialType.Tutorial_Chip_P_En :
				arrMaterial = m_Sub_TutorialChip_P_En;
				break ;
			case GlobalEnum.SubMaterialType.Tutorial_Chip_L_Kr :
				arrMaterial = m_Sub_TutorialChip_L_Kr;
				break ;
			case GlobalEnum.SubMaterialType.Tutorial_Chip_P_Kr :
				arrMaterial = m_Sub_TutorialChip_P_Kr;
				break ;
			case GlobalEnum.SubMaterialType.MissingReward :
				arrMaterial = m_Sub_MissingReward;
				break ;
		}

		// A sub type without a case leaves arrMaterial null and this loop throws
		// NullReferenceException; None never reaches here from LoadSubType.
		for (int i=0; i<arrMaterial.Length; ++i){
			GetLocalizeMaterial(ref arrMaterial[i]);
		}

		return arrMaterial;
	}

	private void AddAlreadyLoadMaterialName( GlobalEnum.MainMaterialType _eMainType )
	{
		Material[] arrCurrentLoadMaterials = GetMaterial( _eMainType );
		foreach ( Material material in arrCurrentLoadMaterials )
		{
			// Every name starts as false; IsAlreadyLoadMaterialName is the only place that sets it
			// true.
			m_dctAlreadyLoadMaterial.Add( material.name , false );
		}
	}

	private bool IsAlreadyLoadMaterialName( string _strMaterialName )
	{
		if ( m_dctAlreadyLoadMaterial.ContainsKey( _strMaterialName ) )
		{
			Debug.Log( "IsAlreadyLoadMaterialName - : " + _strMaterialName );
			m_dctAlreadyLoadMaterial[ _strMaterialName ] = true;
			return true;
		}
		return false;
	}

	private bool IsLoadMaterialName( string _strMaterialName )
	{
		// Both conditions are needed: a name that was seeded but never marked by
		// IsAlreadyLoadMaterialName still counts as not loaded.
		if ( m_dctAlreadyLoadMaterial.ContainsKey( _strMaterialName ) && m_dctAlreadyLoadMaterial[ _strMaterialName ] )
		{
			Debug.Log( "IsLoadMaterialName - : " + _strMaterialName );
			return true;
		}
		return false;
	}

	void GetLocalizeMaterial(ref Material _material){
		// Languages other than Korean and English keep index at -1 and leave the material
		// unchanged.
		int index = -1;
		if(FT_Manager.Language == BRIVONOR.LocalizeType.Korean)
			index = 0;
		else if(FT_Manager.Language == BRIVONOR.LocalizeType.English)
			index = 1;
		if(index < 0) return;
		// Matching is by name only; the first non-null pack entry with an equal name wins, and
		// with no match the reference is left as it was.
		foreach(Material e in m_LocalizeMaterials[index].materials){
			if(e == null) continue;
			if(_material.name.Equals(e.name)){
				_material = e;
				break;
			}
		}
	}
}
