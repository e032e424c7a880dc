/*
 * Main menu buttons: each plays a click sound, then either loads GameScene with the PlayerPrefs
 * flag "isLoad" set to 0 for a new game or 1 for loading, or quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainGamePanel : MonoSingletonBase<MainGamePanel>
{
    void Start()
    {

    }

    public void OnClickNewGame()
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        // The flag is written before the scene loads so it is stored when GameScene starts.
        PlayerPrefs.SetInt("isLoad", 0);
        SceneManager.LoadScene("GameScene");
    }
    public void OnClickLoadGame()
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        PlayerPrefs.SetInt("isLoad", 1);
        SceneManager.LoadScene("GameScene");
    }
    public void OnClickExitGame()
    {
        MonoSingletonBase<SoundManage>.Instance.PlayOnceSound(SoundManage.SoundTypeEnum.Click);
        Application.Quit();
    }
}
