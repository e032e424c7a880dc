/*
 * Shows a loading panel whose slider follows an asynchronous scene load. StartLoading opens the
 * panel, zeroes the slider and starts a coroutine that begins loading with scene activation held
 * back. Update then eases the slider toward the load progress each frame and sets the percentage
 * text. Once the slider shows 90 percent, it lets Unity switch to the new scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
/// <summary>
/// 进度条脚本
/// </summary>
public class Loading : MonoSingletonBase<Loading>
{
    [SerializeField]
    float loadingSpeed = 1;  // 读取速度  
    public GameObject loadPanelObj;
    public Slider loadingSlider;   //进度条  
    public Text loadingText;    //当前进度的百分比    
    float targetValue;   //当前进度 
    AsyncOperation operation;

    bool isShowPanel = false;
    public bool IsShowPanel
    {
        get
        {
            return isShowPanel;
        }

        set
        {
            isShowPanel = value;
            loadPanelObj.SetActive(IsShowPanel);
        }
    }

    public string nextSceneName = string.Empty;
    void Start()
    {
        IsShowPanel = false;
    }

    public void StartLoading(string loadSceneName)
    {
        IsShowPanel = true;
        loadingSlider.value = 0;
        nextSceneName = loadSceneName;
        // An empty name still shows the panel, but no load is started.
        if (loadSceneName != string.Empty)
        {
            StartCoroutine(AsyncLoading());
        }
    }

    IEnumerator AsyncLoading()
    {
        operation = SceneManager.LoadSceneAsync(nextSceneName);      //异步读取场景     
        // Holding activation back keeps the loaded scene from replacing the current one until
        // Update allows it.
        operation.allowSceneActivation = false;//false禁止跳转场景
        yield return operation;
    }

    private void Update()
    {
        if (IsShowPanel && operation != null)
        {

            targetValue = operation.progress;      //设置当前进度 

            // While activation is held, Unity's progress stops at 0.9, so any threshold below that
            // is needed for the target to reach 1.
            if (operation.progress >= 0.85f)
            {
                targetValue = 1.0f;
            }

            if (targetValue != loadingSlider.value)
            {
                //插值运算  
                loadingSlider.value = Mathf.Lerp(loadingSlider.value, targetValue, Time.deltaTime * loadingSpeed);
                // Lerp only approaches the target, so the value is snapped once it is within 0.01.
                if (Mathf.Abs(loadingSlider.value - targetValue) < 0.01f)
                {
                    loadingSlider.value = targetValue;
                }
            }
            loadingText.text = "加载数据中... ..." + ((int)(targetValue * 100)).ToString() + "%";

            // The slider is truncated to a whole percent. For example, 0.895 gives 89 and waits,
            // while 0.90 gives 90 and lets the scene activate.
            if ((int)(loadingSlider.value * 100) >= 90)
            {
                operation.allowSceneActivation = true;
            }
        }
    }
}
