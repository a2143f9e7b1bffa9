/*
 * Moves a fired shot along its own up axis, bounces it off the screen-edge triggers a few times,
 * and destroys it when it hits a fish, after its bounce allowance is used up, or after ten
 * seconds. On a fish hit it spawns a net effect, passes itself and the fish to
 * SFSResponse.PlayerShootFish, and makes the fish flash. Gun.GunFire creates it and calls
 * SetInforBullet before activating it.
 */
using Sfs2X.Entities.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    /// <summary>
    /// Shot id taken from the server's IdBullet by way of Gun.GunFire; the whole Bullet goes to
    /// SFSResponse.PlayerShootFish on a hit.
    /// </summary>
    public int idBullet;
    public int typeBullet;
    public float speedBullet = 9;

    public Player player;
    /// <summary>
    /// Counts border bounces; once it reaches 3, the next trigger of any kind destroys the bullet.
    /// </summary>
    int colliderNumber;

    /// <summary>
    /// Template that Showparticle clones at the impact point.
    /// </summary>
    public GameObject objNet;

    public void SetInforBullet(int _idBuller, int _typeBuller, Player _player)
    {
        idBullet = _idBuller;
        player = _player;
    }
    void Start()
    {
        StartCoroutine(IEAutoDestroy());
    }

    void Update()
    {
        // Velocity is rebuilt every frame from the current rotation, so turning the transform is
        // what steers the bullet, and the velocity set in the trigger handler lasts only until the
        // next Update.
        GetComponent<Rigidbody2D>().velocity = transform.up * speedBullet;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (colliderNumber < 3)
        {
            if (other.gameObject.tag == "fish" || other.gameObject.tag == "fishBoss")
            {
                Showparticle();
                Fish fish = other.GetComponent<Fish>();
                SFSResponse.PlayerShootFish(this, fish);
                fish.EffectShootFish();
                Destroy(gameObject);
            }
            // Side walls: negating the z angle flips the horizontal part of transform.up, so a
            // bullet at 30 degrees leaves at 330 degrees.
            if (other.tag == "borderLeft" || other.tag == "borderRight")
            {
                colliderNumber += 1;
                Vector3 hitPos = transform.position;

                Vector3 outDirection = Vector3.Reflect((transform.position - hitPos).normalized, Vector3.right);
                transform.GetComponent<Rigidbody2D>().velocity = outDirection * speedBullet;
                transform.rotation = Quaternion.AngleAxis(-transform.rotation.eulerAngles.z, Vector3.forward);
            }

            else if (other.tag == "borderTop" || other.tag == "borderBottom")
            {
                Vector3 hitPos = transform.position;
                colliderNumber += 1;
                Vector3 outDirection = Vector3.Reflect((transform.position - hitPos).normalized, Vector3.up);
                if (transform.rotation.eulerAngles.z < 0)
                    transform.rotation = Quaternion.AngleAxis(transform.rotation.eulerAngles.z - 180, Vector3.forward);

                // Top and bottom walls: 180 minus the angle flips the vertical part of
                // transform.up, so 30 degrees becomes 150 degrees.
                if (transform.rotation.eulerAngles.z >= 0)
                    transform.rotation = Quaternion.AngleAxis(-transform.rotation.eulerAngles.z + 180, Vector3.forward);

                transform.GetComponent<Rigidbody2D>().velocity = outDirection * speedBullet;

            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Caps the lifetime at 10 seconds, whether or not the bullet ever hits anything.
    /// </summary>
    IEnumerator IEAutoDestroy()
    {
        yield return new WaitForSeconds(10);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// The clone is placed at the bullet's position and rotation and destroyed after 0.7 seconds.
    /// </summary>
    public void Showparticle()
    {
        Vector3 pos = transform.position;
        GameObject effectShoot = Instantiate(objNet, pos, transform.rotation);
        effectShoot.SetActive(true);
        Destroy(effectShoot, 0.7f);
    }

    /// <summary>
    /// Two tweens on the child sprite: the first darkens it over 0.2 s, and the second is delayed
    /// by 0.2 s so that it restores white only after the first has finished.
    /// </summary>
    public void TweenColor()
    {
        iTween.ColorTo(transform.GetComponentInChildren<SpriteRenderer>().gameObject, iTween.Hash(new object[] {
                    "r", 0.5f,
                    "g", 0.3f,
                    "b", 0.3f,
                    "time", 0.2f
                }));

        iTween.ColorTo(transform.GetComponentInChildren<SpriteRenderer>().gameObject, iTween.Hash(new object[] {
                    "r", 1,
                    "g", 1,
                    "b", 1,
                    "delay",0.2f,
                    "time", 0.2f
                }));
    }
}
