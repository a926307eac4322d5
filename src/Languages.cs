using UnityEngine;

public class Languages : MonoBehaviour
{
    public static Languages inst;

    // 0 - English
    // 1 - Russian
    int curLangId;

    /// <summary>
    /// Only the first instance survives scene loads, as with Music; any later duplicates destroy
    /// themselves.
    /// </summary>
    private void Awake(){
        if (inst) {
            Destroy (gameObject);
        } else {
            inst = this;
            DontDestroyOnLoad (gameObject);
            curLangId = PlayerPrefs.GetInt("Language", 0);
        }
    }

    public int GetCurLangId(){
        return curLangId;
    }

    public void SetCurLangId(int id){
        curLangId = id;
        PlayerPrefs.SetInt("Language", id);
        PlayerPrefs.Save();
    }
}
