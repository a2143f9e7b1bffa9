/*
 * Makes a fish swim a server-given path through a SplineMove component, flash when hit, and play a
 * capture sequence when eaten. GameManager.EventCreateFish clones a template and calls SetData,
 * which loads the id, type, speed, scale and waypoints; Start then builds the path from those
 * values. When the path finishes, the fish removes itself from GameManager.listFish and destroys
 * itself. A capture disables the collider, shows a bubble, then flies the fish toward the catching
 * player while shrinking it, and finally asks GameManager.RemoveFish to delete it.
 */
using DG.Tweening;
using Sfs2X.Entities.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Fish : MonoBehaviour
{
    public GameObject pfEffectEatFish;
    /// <summary>
    /// Sets the capture timing: Small and Nomal take 0.7 s per stage, Big and Boss take 1.5 s.
    /// </summary>
    public enum SizeFish
    {
        Small,
        Nomal,
        Big,
        Boss
    }
    
    
    public int idFish;
    public int typeFish;
    public string nameFish;
    public int healthFish;
    public int valueFish;
    public float speedFish;
    public float rotateSpeed;
    public float scaleFish;
    public SizeFish sizeFish;

    // Duong bay
    public List<Vector3> ways;
    public GameObject bubble;
    public SplineMove splineMove;
    public DG.Tweening.Ease TypeMove;

    public SpriteRenderer spriteFish;
    /// <summary>
    /// The flash sequence and its two colour tweens are kept here so that a new hit can stop the
    /// running ones before they compete for the sprite colour.
    /// </summary>
    Coroutine corShootFish;
    Coroutine corShootFish1;
    Coroutine corShootFish2;
    /// <summary>
    /// Defaults used until SetData runs: type 1, speed and scale 1, and a three-point path.
    /// </summary>
    public Fish() 
    {
       
        typeFish = 1;
        speedFish = 1;
        scaleFish = 1;
        List<Vector3> ws = new List<Vector3>();
        ws.Add(new Vector3(0 , 0, 0));
        ws.Add(new Vector3(10, 0, 0));
        ws.Add(new Vector3(0, 2, 0));
        ways = ws;
    }
    void Start()
    {
        StartMove();
    }

    public void StartMove()
    {
        splineMove.speed = speedFish;
        splineMove.SetPath(ways.ToArray());
        splineMove.reverse = true;
        splineMove.ResetToStart();
        splineMove.StartMove();
        splineMove.easeType = TypeMove;
        // The fish leaves listFish first so that GetFish and RemoveFish can no longer find it;
        // then the EndMove hook runs, and the object is destroyed.
        splineMove.eventMoveFinish.AddListener(() =>
        {
            GameManager.instance.listFish.Remove(this);
            EndMove();
            Destroy(gameObject);
        });
    }

    /// <summary>
    /// Empty hook for subclasses, called just before a fish that reached the end of its path is
    /// destroyed.
    /// </summary>
    public virtual void EndMove() 
    { }

    public void EatFish()
    {
       
    }

    public void EffectShootFish()
    {
        if (corShootFish != null)
        {
            StopCoroutine(corShootFish);
        }
        corShootFish = StartCoroutine(IEEffectShootFish());
    }

    IEnumerator IEEffectShootFish()
    {
        if(corShootFish1 != null)
        {
            StopCoroutine(corShootFish1);
        }
        if (corShootFish2 != null)
        {
            StopCoroutine(corShootFish2);
        }

        // Darkens to grey over 0.1 s, waits 0.15 s, then returns to white over 0.2 s, so one hit
        // lasts about 0.35 s.
        corShootFish1 = StartCoroutine(TweenValue.IETweenColor(spriteFish, new  Color(0.3f, 0.3f, 0.3f, 1), 0.1f));
        yield return new WaitForSeconds(0.15f);
        corShootFish2 = StartCoroutine(TweenValue.IETweenColor(spriteFish, Color.white, 0.2f));
    }

    /// <summary>
    /// Must run before Start, because Start reads speedFish and ways; EventCreateFish calls it in
    /// the same frame as Instantiate. Each Ways entry supplies x and y, z is always 0, and the
    /// scale is applied equally on all three axes.
    /// </summary>
    public void SetData(SFSObject _data)
    {
        idFish = _data.GetInt("IdFish");
        typeFish = _data.GetInt("TypeFish");
        speedFish = _data.GetFloat("SpeedFish");
        scaleFish = _data.GetFloat("ScaleFish");
        transform.localScale = new Vector3(scaleFish, scaleFish,scaleFish) ;

        ISFSArray arrWay = _data.GetSFSArray("Ways");
        ways = new List<Vector3>();
        foreach (SFSObject obj in arrWay)
        {
            ways.Add(new Vector3(obj.GetFloat("x"), obj.GetFloat("y"), 0));
        }
    }

    public void EffectEatFish(Player _player, int _score)
    {
        // With the collider off, further bullets pass through the fish while the animation plays.
        gameObject.GetComponent<BoxCollider2D>().enabled = false;
        StartCoroutine(IEEfectEatFish( _player, _score));
    }
    IEnumerator IEEfectEatFish(Player _player,int _score)
    {
        EffectManager.instance.PlayerEatFish(_player, _score, transform.position);
        // The player's position is captured now, so the fish flies to where the player was when
        // the catch began.
        Vector3 pos = _player.transform.position;
        // The spline is stopped so it does not fight the iTween moves that follow.
        splineMove.Stop();

        bubble.gameObject.SetActive(true);
        float timeEffect = 1f;
        if (sizeFish == SizeFish.Nomal || sizeFish == SizeFish.Small)
        {
            timeEffect = 0.7f;
        }
        else
        {
            timeEffect = 1.5f;
        }

        iTween.PunchScale(bubble, iTween.Hash(new object[] {
                    "x", 0,
                    "y", 0,
                    "z", 0,
                    "time", timeEffect,
                    "onupdate", "myUpdateFunction",
                    "looptype", iTween.LoopType.none
                }));
        // Each stage waits its own length plus 0.1 s; for a small fish that is 0.8 s for the
        // bubble and 0.8 s for the move and shrink, so removal comes about 1.6 s after the catch.
        yield return new WaitForSeconds(timeEffect + 0.1f);

        iTween.MoveTo(gameObject, iTween.Hash(new object[] {
                    "x", pos.x,
                    "y", pos.y,
                    "z", pos.z,
                    "time", timeEffect,
                    "onupdate", "myUpdateFunction",
                    "looptype", iTween.LoopType.none
                }));
        iTween.ScaleTo(gameObject, iTween.Hash(new object[] {
                    "x", 0,
                    "y", 0,
                    "z", 0,
                    "time", timeEffect,
                    "onupdate", "myUpdateFunction",
                    "looptype", iTween.LoopType.none
                }));

        yield return new WaitForSeconds(timeEffect + 0.1f);
        GameManager.instance.RemoveFish(idFish);
    }
}
