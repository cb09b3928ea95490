/*
 * Publishes the MusicManager asset assigned to a scene component through a static property, so
 * plain serializable classes can reach it. A loader sets the static reference when it is enabled
 * and whenever the Inspector validates it. The static init fills it on demand by finding a loader
 * in the scene. The s_isInit flag makes later init calls return at once, and OnDestroy clears it
 * so another loader can publish again.
 */
using UnityEngine;

//Это для этапа загрузки
[ExecuteInEditMode]
public class MusicManagerAssetLoader: MonoBehaviour
{
    protected static MusicManager _musicManager = null;

    public MusicManager MusicManagerAsset;

	protected bool _isInit = false;

	protected static bool s_isInit = false;

	//Член экземлпяра
	public bool isInit
	{
		get {return _isInit;}
		set {_isInit = value;} 
	}

	//Статический член
	public static MusicManager musicManager
    {
        get
        {
            init(); //Инициализация происходит только о первичном обращении
            return _musicManager;
        }

        set
        {
            _musicManager = value;
        }        
    }

    void OnEnable()
    {
        if (!isInit) 
        {
            musicManager = MusicManagerAsset;
            isInit = true;
            s_isInit = true;
        }
    }

    void OnValidate()
    {
        musicManager = MusicManagerAsset;
    }

    void OnDestroy()
    {
        s_isInit = false;
    }

    public static void init()
    {
        if(s_isInit)
            return;

        var mml = FindObjectOfType<MusicManagerAssetLoader>();
        // In edit mode a found loader is always used once the static flag is clear. In play mode
        // only a loader that has not yet initialized itself is used.
        if(!Application.isPlaying || !mml.isInit)
        {
            mml.isInit = true;
            s_isInit = true;
            musicManager = mml.MusicManagerAsset;
        }
    }
}
