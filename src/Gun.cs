/*
 * A player's cannon. Setting TypeGun to a new value swaps the gun sprites, punches the scale and
 * shows a change effect. AddGun and SubGun step the type with wrap-around over the bullet prefab
 * list and report the choice to the server. GunFire spawns the bullet prefab at the barrel, turned
 * toward the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gun : MonoBehaviour
{
    public Transform tfGunBurrel;
    public Image imageGun;
    public Image imageGunFire;
    public Text textMoneyGun;

    private int typeGun;
    public int TypeGun
    {
        get
        {
            return typeGun;
        }
        set
        {
            // Assigning the current value changes nothing and plays no effect.
            if (typeGun != value)
            {
                typeGun = value;
                iTween.PunchScale(gameObject, iTween.Hash(new object[] {
                    "x", 0.012f,
                    "y", 0.012f,
                    "z", 1.3f,
                    "time", 0.4f,
                    "delay", 0.05f,
                    "looptype", iTween.LoopType.none
                }));
                imageGun.sprite = GlobalGame.instance.guns[typeGun];
                imageGunFire.sprite = GlobalGame.instance.gunsFire[typeGun];
                Destroy(Instantiate(GlobalGame.instance.prefabChangeGun, transform.position, transform.rotation),0.5f);
            }
        }
    }

    public void GunFire(Vector3 posTarget , Player _player , int _idBullet , int _typeGun)
    {
        // Bullet moves along its up axis, so the rotation from the barrel toward the target sets
        // its flight direction.
        Bullet bullet = Instantiate(GlobalGame.instance.bullets[TypeGun], tfGunBurrel.position, Utility.EulerQuaternion(tfGunBurrel.position, posTarget));
        bullet.SetInforBullet(_idBullet, _typeGun, _player);
        bullet.gameObject.SetActive(true);
    }

    public void AddGun()
    {
        // Wraps at both ends: with 4 bullet prefabs, AddGun goes from 3 to 0 and SubGun goes from
        // 0 to 3.
        if(typeGun < GlobalGame.instance.bullets.Count - 1)
        {
            TypeGun++;
        }
        else
        {
            TypeGun = 0;
        }
        SendChangeGun();
    }
    public void SubGun()
    {
        if (typeGun == 0)
        {
            TypeGun = GlobalGame.instance.bullets.Count -1;
        }
        else
        {
            TypeGun--;
        }
        SendChangeGun();
    }

    public void SendChangeGun()
    {
        SFSResponse.PlayerChangeGun(TypeGun);
    }
}
