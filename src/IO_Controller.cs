/*
 * Builds PlayerPrefs high-score keys from a map size and game mode, and reads the stored integers.
 * Overloads without a size argument use GameController.mapSize.
 */
using UnityEngine;

public class IO_Controller : MonoBehaviour
{
    //Returns key for object sized "size" and game mode "mode"
    public static string GiveHighscoreKey( int size, GameController.GameMode mode )
    {
        // The size comes first in the key, so size 5 with mode Normal gives "5NormalHighScore".
        return size + mode.ToString() + "HighScore";
    }

    //There are methods with values (mapsize) and without values (mapsize = GameController.mapsize)
    public static string GiveNormalHiKey()
    {
        return GiveHighscoreKey( GameController.mapSize, GameController.GameMode.Normal );
    }
    public static string GiveNormalHiKey( int mapSize )
    {
        return GiveHighscoreKey( mapSize, GameController.GameMode.Normal );
    }
    public static string GiveTimerHiKey()
    {
        return GiveHighscoreKey( GameController.mapSize, GameController.GameMode.Timer );
    }
    public static string GiveTimerHiKey( int mapSize )
    {
        return GiveHighscoreKey( mapSize, GameController.GameMode.Timer );
    }

    public static int GiveNormalHiSc()
    {
        // PlayerPrefs.GetInt returns 0 for a key that was never saved, so a size that was never
        // played reads as a score of 0.
        return PlayerPrefs.GetInt( GiveNormalHiKey() );
    }
    public static int GiveNormalHiSc( int mapSize )
    {
        return PlayerPrefs.GetInt( GiveNormalHiKey(mapSize) );
    }
    public static int GiveTimerHiSc()
    {
        return PlayerPrefs.GetInt( GiveTimerHiKey() );
    }
    public static int GiveTimerHiSc( int mapSize )
    {
        return PlayerPrefs.GetInt( GiveTimerHiKey( mapSize ) );
    }
    /// <summary>
    /// General form of the four mode-specific readers above.
    /// </summary>
    public static int GiveHiSc( int mapSize, GameController.GameMode mode )
    {
        return PlayerPrefs.GetInt( GiveHighscoreKey( mapSize, mode ) );
    }
}
