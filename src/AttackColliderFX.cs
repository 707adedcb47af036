/*
 * Picks an effect name from fxType at Start and, on PlayFX, asks the object pool to spawn that
 * effect at the given position along with the Player-tagged transform; FXType.Default leaves the
 * name empty, so PlayFX then does nothing.
 */
using UnityEngine;

public class AttackColliderFX : MonoBehaviour
{
    public FXType fxType;
    private string fxNmae;
    private Transform player;

    public AttackColliderFX()
    {

    }

    void Start()
    {
        switch (fxType)
        {
            case FXType.Default:
                fxNmae = string.Empty;
                break;

            case FXType.Laster:
                fxNmae = "fx_laster01";
                break;

            default:
                Debug.LogError("FXType : " + fxType);
                break;
        }
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    public void PlayFX(Vector3 Pos)
    {
        if (fxNmae == string.Empty)
        {
            return;
        }
        ObjectPool.instance.AddFX(player, fxNmae, 1f, false, Pos);
    }
}
