/*
 * Collects fixed layer and tag name strings in one place, with static properties that turn some of
 * them into layer indices. Each property calls LayerMask.NameToLayer on every read, which returns
 * -1 if the name is not defined in the project's layer settings. Several names, such as "Player",
 * also serve as tag strings in the boss and barrel scripts, so they must match the project
 * settings exactly.
 */
using UnityEngine;
/// <summary>
/// Contains only constants and static properties, so callers never need an instance.
/// </summary>
public class GameLayers : MonoBehaviour
{
	/// <summary>
	/// The PLAYER.
	/// </summary>
	public const string PLAYER = "Player";
	
	/// <summary>
	/// The PARALLAX.
	/// </summary>
	public const string PARALLAX = "Parallax";
	
	/// <summary>
	/// The GROUND.
	/// </summary>
	public const string GROUND = "Ground";
	
	/// <summary>
	/// The BOSS.
	/// </summary>
	public const string BOSS = "Boss";
	
	/// <summary>
	/// The BOSSPROJECTILE.
	/// </summary>
	public const string BOSSPROJECTILE = "BossProjectile";
	
	/// <summary>
	/// The BOSSPROJECTILERETURNED.
	/// </summary>
	public const string BOSSPROJECTILERETURNED = "BossProjectileReturned";

	/// <summary>
	/// The DEFAULT.
	/// </summary>
	public const string DEFAULT = "Default";

    /// <summary>
    /// The PlayerInvincible.
    /// </summary>
    public const string PlayerInvincible = "PlayerInvincible";
	
	/// <summary>
	/// The constants from here on have no doc comments but follow the same pattern as those above.
	/// </summary>
	public const string Collectables = "Collectables";

    public const string FallingStones = "FallingStones";

    public const string WaveController = "WaveController";

    public const string MainCamera = "MainCamera";

    public const string DecorObstacle = "DecorObstacle";
    /// <summary>
    /// Has no matching index property, so callers must call NameToLayer with this name themselves.
    /// </summary>
    public const string BossWithBodyNotToFlyThrough = "BossWithBodyNotToFlyThrough";
	
	
	/// <summary>
	/// Gets the PLAYER layer.
	/// </summary>
	/// <value>
	/// The PLAYER layer.
	/// </value>
	public static int PLAYERLayer{
		get {
			// Returns -1 when no layer has this name, so check the value before assigning it to a
			// layer or shifting it into a mask.
			return LayerMask.NameToLayer(PLAYER);
		}
	}
	
	/// <summary>
	/// Gets the PARALLAX layer.
	/// </summary>
	/// <value>
	/// The PARALLAX layer.
	/// </value>
	public static int PARALLAXLayer{
		get {
			return LayerMask.NameToLayer(PARALLAX);
		}
	}
	
	/// <summary>
	/// Gets the GROUND layer.
	/// </summary>
	/// <value>
	/// The GROUND layer.
	/// </value>
	public static int GROUNDLayer{
		get {
			return LayerMask.NameToLayer(GROUND);
		}
	}
	
	/// <summary>
	/// Gets the BOSS layer.
	/// </summary>
	/// <value>
	/// The BOSS layer.
	/// </value>
	public static int BOSSLayer{
		get {
			return LayerMask.NameToLayer(BOSS);
		}
	}
	
	/// <summary>
	/// Gets the BOSSPROJECTILE layer.
	/// </summary>
	/// <value>
	/// The BOSSPROJECTILE layer.
	/// </value>
	public static int BOSSPROJECTILELayer{
		get {
			return LayerMask.NameToLayer(BOSSPROJECTILE);
		}
	}
	
	/// <summary>
	/// Gets the BOSSPROJECTILERETURNED layer.
	/// </summary>
	/// <value>
	/// The BOSSPROJECTILERETURNED layer.
	/// </value>
	public static int BOSSPROJECTILERETURNEDLayer{
		get {
			return LayerMask.NameToLayer(BOSSPROJECTILERETURNED);
		}
	}

	/// <summary>
	/// Gets the DEFAULT layer.
	/// </summary>
	/// <value>
	/// The DEFAULT layer.
	/// </value>
	public static int DEFAULTLayer{
		get {
			return LayerMask.NameToLayer(DEFAULT);
		}
	}

    /// <summary>
    /// Uses the PlayerInvincible constant, whose name is written in mixed case unlike the older
    /// constants.
    /// </summary>
    public static int PLAYERINVINCIBLELayer
    {
        get
        {
            return LayerMask.NameToLayer(PlayerInvincible);
        }
    }
	
	public static int COLLECTABLESLayer{
		get {
			return LayerMask.NameToLayer(Collectables);
		}
	}

    public static int FallingStonesLayer{
        get {
            return LayerMask.NameToLayer(FallingStones);
        }
    }

    public static int WaveControllerLayer{
        get {
            // The class-qualified name reads the same constant as an unqualified WaveController
            // would.
            return LayerMask.NameToLayer(GameLayers.WaveController);
        }
    }


    public static int MainCameraLayer{
        get {
            // A lookup on every access. In per-frame code, read it once and store the result.
            return LayerMask.NameToLayer (MainCamera);
        }
    }

    public static int DecorObstacleLayer{
        get {
            return LayerMask.NameToLayer(DecorObstacle);
        }
    }
}
