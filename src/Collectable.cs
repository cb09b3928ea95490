/*
 * Base class for trigger pickups, and keeper of the level-wide pickup tallies in static fields.
 * Touching a Player runs the subclass hook OnCollect, spawns the optional PickUpFX and destroys
 * the object. Touching an AnnoingEnemy only spawns the effect and destroys the object. The coin,
 * gem and arrow properties raise their events only when the value actually changes. Refresh resets
 * every tally for a new run and seeds coins from the value stored by InitGold.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{
    public int CollectableIndex;
    public static int LinkStonesColleceted;
    private static int _gemsCollected;
    public static int KeysColleceted;
    public static int BubblesColleceted;
    private static bool _arrowCollected;

    public static event System.Action OnCoinCollected;
    public static event System.Action OnGemCollected;
    public static event System.Action<bool> ArrowCollectedEvent;

    public delegate void CollectedConteiner(int collectedCount);

    public static event CollectedConteiner onLinkStoneCollected;
    public static event CollectedConteiner onGemCollected;
    public static event CollectedConteiner onKeyCollected;

    private static int _coinsCollected = 0;
    public GameObject  PickUpFX;

    /// <summary>
    /// Starting coin amount for the next Refresh. InitGold sets it, and Refresh uses it and then
    /// sets it back to zero.
    /// </summary>
    private static int _goldForInit;

    public static int CoinsColleceted
    {
        set
        {
            // Because of this check, assigning the current value raises nothing. For example,
            // adding 0 coins fires no OnCoinCollected.
            if (_coinsCollected != value)
            {
                _coinsCollected = value;
                if (OnCoinCollected != null)
                {
                    OnCoinCollected();
                }
            }
        }
        get
        {
            return _coinsCollected;
        }
    }

    public static int GemsCollected
    {
        set
        {
            if (_gemsCollected != value)
            {
                _gemsCollected = value;
                if (OnGemCollected != null)
                {
                    OnGemCollected();
                }
            }
        }

        get { return _gemsCollected; }
    }

    public static bool ArrowColleceted
    {
        set
        {
            if (_arrowCollected != value)
            {
                _arrowCollected = value;
                if (ArrowCollectedEvent != null)
                {
                    ArrowCollectedEvent(_arrowCollected);
                }
            }
        }

        get { return _arrowCollected; }
    }

    public static void Refresh()
    {
        // This goes through the property, so OnCoinCollected fires only if the seed differs from
        // the current total. For example, 37 coins reset to a seed of 0 fires it, but 0 reset to 0
        // does not.
        CoinsColleceted = _goldForInit;
        LinkStonesColleceted = 0;
        GemsCollected = 0;
        KeysColleceted = 0;
        BubblesColleceted = 0;
        _goldForInit = 0;

        ArrowColleceted = false;
    }

    public static void InitGold(int val)
    {
        _goldForInit = val;
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            OnCollect();
            PlayCollectedFX();
            // Unity delays Destroy until the end of the frame, so OnCollect and the effect above
            // still run on a live object.
            Destroy(gameObject);

        }
        else if (collider.gameObject.tag == "AnnoingEnemy")
        {
            PlayCollectedFX();
            Destroy(gameObject);
        }

    }

    void PlayCollectedFX()
    {
        if (PickUpFX)
        {
            Instantiate(PickUpFX, transform.position, Quaternion.identity);
        }
    }

    protected virtual void OnCollect() { }

    protected virtual void CoinCollected(int count)
    {
        // This goes through the property setter, so every nonzero amount raises OnCoinCollected.
        CoinsColleceted += count;
    }

    protected virtual void LinkStoneCollected()
    {
        LinkStonesColleceted++;
        if (onLinkStoneCollected != null)
        {
            onLinkStoneCollected(LinkStonesColleceted);
        }
    }

    protected virtual void GemCollected()
    {
        GemsCollected++;
        if (onGemCollected != null)
        {
            onGemCollected(GemsCollected);
        }

    }

    protected virtual void KeyCollected()
    {
        KeysColleceted++;
        if (onKeyCollected != null)
        {
            onKeyCollected(KeysColleceted);
        }

    }

    protected virtual void BubbleCollected()
    {
        BubblesColleceted++;

    }
}
