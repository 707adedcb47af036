/*
 * Holds a placed map piece's MapObjectInfo in MapObject, while MapObjectEffect collects its child
 * particle systems and plays them all once, on the first 2D trigger entry after each enable.
 */
using UnityEngine;
using CalabashUtils;
using System.Collections.Generic;
using System;

#region 地图物体
[Serializable]
public class MapObject : MonoBehaviour
{
    public MapObjectInfo mapInfo;
    public bool isAutoMatchBorder = true;
    public MapObject()
    {

    }
}

public class MapObjectEffect : MonoBehaviour {
    private List<ParticleSystem> effects = new List<ParticleSystem>();
    private bool isPlayed = false;

    public MapObjectEffect()
    {

    }

    void Start() {
        effects = new List<ParticleSystem>();
        ParticleSystem[] p_effect = this.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < p_effect.Length; ++i)
        {
            effects.Add(p_effect[i]);
        }

        // OnEnable first runs before Start, while the list is still empty, so this call is what
        // stops the collected systems.
        reset();
    }

    void OnEnable()
    {
        reset();
    }


    public void reset()
    {
        isPlayed = false;
        for (int i = 0; i < effects.Count; ++i)
        {
            effects[i].Stop();
        }
    }

    public void play()
    {
        Debug.Log("play", this.gameObject);
        for (int i = 0; i < effects.Count; ++i)
        {
            effects[i].Play(true);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Further trigger entries do nothing until reset runs on the next enable.
        if (isPlayed == false)
        {
            isPlayed = true;
            play();
        }
    }
}
#endregion
