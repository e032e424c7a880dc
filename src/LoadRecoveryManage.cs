/*
 * On scene start, reads PlayerPrefs to either load the save at the stored path (isLoad 1 with a
 * non-empty path) or, for isLoad 0, apply the stored story mode or a fixed default. Other
 * combinations do nothing.
 */
using UnityEngine;

public class LoadRecoveryManage : MonoBehaviour
{
    public int isLoadGame;

    // Start is called before the first frame update
    void Start()
    {
        // GetInt returns 0 when the key is missing, so a missing flag counts as a new game.
        int isLoad = PlayerPrefs.GetInt("isLoad");
        string path = PlayerPrefs.GetString("filePath");
        if (isLoad == 1 && path != string.Empty)
        {
            MonoSingletonBase<SaveManage>.Instance.LoadByJson(path);
        }else if(isLoad== 0)
        {
            string story = PlayerPrefs.GetString("storyMode");
            if (story != string.Empty)
            {
                MonoSingletonBase<StoryModeManage>.Instance.TrySetCurrStoryMode(story);
            }
            else
            {
                MonoSingletonBase<StoryModeManage>.Instance.TrySetCurrStoryMode("富二代的娱乐人生");
            }
            
        }
    }
}
