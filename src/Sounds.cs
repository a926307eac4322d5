/*
 * Persistent sound player that owns sixteen AudioSources on its own game object, all routed to one
 * mixer group, and plays each clip on the first idle source. Volume is saved to and loaded from
 * PlayerPrefs under one key and applied to every source. Each Play method passes a fixed clip to
 * PlaySound, and callers reach it through the static inst.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Sounds : MonoBehaviour {

    public static Sounds inst;
    
    public AudioMixerGroup mixGroup;
    
    public AudioSource[] sources;

    /// <summary>
    /// Last volume set, shared statically. It stays at -1 until LoadVolume runs.
    /// </summary>
    public static float volume = -1f;

    public AudioClip barrelDestroy;
    public AudioClip addTime;
    public AudioClip addMove;

    public AudioClip roundShield;
    public AudioClip rectangleShield;
    public AudioClip magicShield;
    public AudioClip trapHit;
    public AudioClip trapSafePass;
    public AudioClip trapHide;
    public AudioClip trapShow;

    public AudioClip fewRoundsToBoss;
    public AudioClip bossKill;
    public AudioClip bossSpawn;

    public AudioClip blockadeOpening;
    public AudioClip blockadePass;

    public AudioClip getOneCoin;
    public AudioClip getTwoCoins;
    public AudioClip getThreeCoins;
    public AudioClip getMoneybag;
    public AudioClip getPotion;
    public AudioClip addHealth;

    public AudioClip mummySpawn;
    public AudioClip mummyKill;
    public AudioClip skeletonSpawn;
    public AudioClip skeletonKill;
    public AudioClip ghostSpawn;
    public AudioClip ghostKill;

    public AudioClip cardSpawn;
    public AudioClip cardTap;

    public AudioClip clockTic;
    public AudioClip clockTicLast;

    public AudioClip tutorialPopUp;
    public AudioClip endResult;

    public AudioClip spiderIn;
    public AudioClip spiderOut;
    public AudioClip newGame;
    public AudioClip death;
    public AudioClip endNewHiSc;

    public AudioClip[] hits;

    public AudioClip click;
    public AudioClip nextScreen;
    public AudioClip newHiSc;

    void Awake () {
        // The sources are added before the singleton check, so a duplicate builds its own set
        // before its game object is destroyed.
        int srcCount = 16;
        sources = new AudioSource[srcCount];
        for (int i = 0; i < srcCount; i++) {
            sources[i] = gameObject.AddComponent<AudioSource> ();
            sources[i].outputAudioMixerGroup = mixGroup;
        }

        // The first instance survives scene loads. Any later one destroys its whole game object
        // and skips loading the volume.
        if (inst && inst != this) {
            Destroy (gameObject);
            return;
        }
        inst = this;
        DontDestroyOnLoad (gameObject);
        LoadVolume ();
    }

    public void LoadVolume () {
        // Defaults to 1 when no value was saved, and SetVolume writes it straight back.
        volume = PlayerPrefs.GetFloat ("Sounds", 1);

        SetVolume (volume);
    }

    public static void DestroyYourself () {
        if (inst) {
            Destroy (inst.gameObject);
        }
    }

    /// <summary>
    /// Sets the volume of every source, stores it statically and persists it at once with
    /// PlayerPrefs.Save.
    /// </summary>
    public void SetVolume (float v) {
        foreach (var item in sources) {
            item.volume = v;
        }
        volume = v;

        PlayerPrefs.SetFloat ("Sounds", v);
        PlayerPrefs.Save ();
    }

    public void SwitchVolume () {
        // Only the first source decides the state: any positive volume goes to 0 and zero goes to
        // 1. For example, 0.4 switches to 0, and the next switch goes to 1.
        if (sources[0].volume > 0) {
            SetVolume (0);
        } else {
            SetVolume (1);
        }
    }

    /// <summary>
    /// Reports the first source's volume as the overall level rather than the static volume field.
    /// </summary>
    public float GetVolume(){
        return sources[0].volume;
    }

    public void PlayBarrelDestroy () {
        PlaySound (barrelDestroy);
    }

    /// <summary>
    /// Returns without playing when no instance exists. Scans the sixteen sources in order and uses
    /// the first one that is not playing; when all are busy, the clip is not played. A source at
    /// volume 0 stays silent, which is how SetVolume(0) mutes; any other source takes this call's
    /// volume, 1 by default.
    /// </summary>
    public void PlaySound (AudioClip clip, float volume = 1f) {
        if (!inst) {
            return;
        }
        foreach (var item in sources) {
            if (!item.isPlaying) {
                item.clip = clip;
                if (item.volume != 0) {
                    item.volume = volume;
                }
                item.Play ();
                break;
            }
        }
    }

    public void PlayAddTime () {
        PlaySound (addTime);
    }

    public void PlayAddMove () {
        PlaySound (addMove);
    }

    public void PlayRectangleShield () {
        PlaySound (rectangleShield);
    }

    public void PlayMagicShield () {
        PlaySound (magicShield);
    }

    public void PlayTrapHit () {
        PlaySound (trapHit);
    }

    public void PlayTrapSafePass () {
        PlaySound (trapSafePass);
    }

    public void PlayTrapHide () {
        PlaySound (trapHide);
    }

    public void PlayTrapShow () {
        PlaySound (trapShow);
    }

    public void PlayRoundShield () {
        PlaySound (roundShield);
    }

    public void PlayFewRoundsToBoss () {
        PlaySound (fewRoundsToBoss);
    }

    public void PlayBossKill () {
        PlaySound (bossKill);
    }

    public void PlayBossSpawn () {
        PlaySound (bossSpawn);
    }

    public void PlayBlockadeOpening () {
        PlaySound (blockadeOpening);
    }

    public void PlayBlockadePass () {
        PlaySound (blockadePass);
    }

    public void PlayGetOneCoin () {
        PlaySound (getOneCoin);
    }

    public void PlayGetTwoCoins () {
        PlaySound (getTwoCoins);
    }

    public void PlayGetThreeCoins () {
        PlaySound (getThreeCoins);
    }

    public void PlayGetMoneybag () {
        PlaySound (getMoneybag);
    }

    public void PlayGetPotion () {
        PlaySound (getPotion);
    }

    public void PlayAddHealth () {
        PlaySound (addHealth);
    }

    public void PlayMummySpawn () {
        PlaySound (mummySpawn);
    }

    public void PlayMummyKill () {
        PlaySound (mummyKill);
    }

    public void PlaySkeletonSpawn () {
        PlaySound (skeletonSpawn);
    }

    public void PlaySkeletonKill () {
        PlaySound (skeletonKill);
    }

    public void PlayGhostSpawn () {
        PlaySound (ghostSpawn);
    }

    public void PlayGhostKill () {
        PlaySound (ghostKill);
    }

    public void PlayCardSpawn () {
        PlaySound (cardSpawn);
    }

    public void PlayCardTap () {
        PlaySound (cardTap);
    }

    public void PlaySpiderIn () {
        PlaySound (spiderIn);
    }

    public void PlaySpiderOut () {
        PlaySound (spiderOut);
    }

    public void PlayNewGame () {
        PlaySound (newGame);
    }

    public void PlayDeath () {
        PlaySound (death);
    }

    public void PlayTakingDamage () {
        // Random.Range with ints excludes the upper bound, so the index runs from 0 to hits.Length
        // − 1, and hits must not be empty.
        int rndH = Random.Range (0, hits.Length);
        PlaySound (hits[rndH]);
    }

    public void PlayClick () {
        PlaySound (click);
    }

    public void PlayNextScreen () {
        PlaySound (nextScreen);
    }

    public void PlayEndResult () {
        PlaySound (endResult);
    }

    public void PlayEndNewHiSc () {
        PlaySound (endNewHiSc);
    }

    public void PlayTutorialPopUp () {
        PlaySound (tutorialPopUp);
    }

    /// <summary>
    /// Passes the caller's volume through, so clock ticks on non-muted sources can play at a
    /// different level from other sounds.
    /// </summary>
    public void PlayClockTic (float v) {
        PlaySound (clockTic,v);
    }

    public void PlayClockTicLast () {
        PlaySound (clockTicLast);
    }

    public void PlayNewHiSc () {
        PlaySound (newHiSc);
    }
}
