/*
 * Holds the scene's shared prefabs and sprites, and at Awake builds a lookup from fish type to
 * template fish. The lookup draws on the children of five parent transforms and on the boss list.
 * GameManager clones templates through GetFish, Gun picks its bullet prefab and sprites by gun
 * type index, and InForBoss reads a boss sprite from the lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalGame : MonoBehaviour
{
    public static GlobalGame instance;
    /// <summary>
    /// Indexed by gun type; its count also sets the range Gun cycles through.
    /// </summary>
    public List<Bullet> bullets;

    public List<Sprite> guns;
    public List<Sprite> gunsFire;

    public GameObject prefabFishDead;
    public GameObject prefabChangeGun;

    public const string messDisconect = "Bạn đã bị mất kết nối";
    public const string messErroConect = "Không thể kết nối đến sever";
    public Dictionary<int, Fish> dirFish;
    public List<FishBoss> listBossFish;

    public Transform parentFish1x;
    public Transform parentFish2x;
    public Transform parentFish3x;
    public Transform parentFish4x;
    public Transform parentFish5x;

    void Awake()
    {
        instance = this;
        SetFishs();
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated key, so each typeFish may appear only once across all
    /// five parents and the boss list, and every child must carry a Fish component.
    /// </summary>
    public void SetFishs()
    {
        
        dirFish = new Dictionary<int, Fish>();
        foreach (Transform child in parentFish1x)
        {
            Fish fish = child.GetComponent<Fish>();
            dirFish.Add(fish.typeFish , fish);
        }
        foreach (Transform child in parentFish2x)
        {
            Fish fish = child.GetComponent<Fish>();
            dirFish.Add(fish.typeFish, fish);
        }
        foreach (Transform child in parentFish3x)
        {
            Fish fish = child.GetComponent<Fish>();
            dirFish.Add(fish.typeFish, fish);
        }
        foreach (Transform child in parentFish4x)
        {
            Fish fish = child.GetComponent<Fish>();
            dirFish.Add(fish.typeFish, fish);
        }
        foreach (Transform child in parentFish5x)
        {
            Fish fish = child.GetComponent<Fish>();
            dirFish.Add(fish.typeFish, fish);
        }
        foreach (var boss in listBossFish)
        {
            dirFish.Add(boss.typeFish, boss);
        }
    }

    public void CreateBoss()
    {

    }
    public Fish GetFish(int _typeFish)
    {
        // The indexer throws KeyNotFoundException for a type that was not registered.
        return dirFish[_typeFish];
    }
}
