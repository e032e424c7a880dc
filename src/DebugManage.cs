/*
 * Collects Unity log messages into an on-screen debug panel and shows a frame-rate readout. Awake
 * hooks Application.logMessageReceived to HandleLog, which colours each message and passes it to
 * AddText. AddText buffers text only while the panel is visible and raises isUpdate, and Update
 * then copies the buffer into logText. The panel stays hidden until OnClickCodeButton receives
 * presses whose joined text contains openCodes. Every Update also counts a frame in SetFpsValue,
 * and fpsText is rewritten every three seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class DebugManage : MonoBehaviour
{
    public GameObject debugPanelObj;

    public static DebugManage Instance;

    public Text logText;
    public Text fpsText;
    public Scrollbar scrollbar;
    public Text versionText;

    private int count = 0;
    private StringBuilder MyStrBulder;
    /// <summary>
    /// Raised by AddText and OnClickClear and cleared by Update, so logText is rebuilt at most once
    /// per frame however many messages arrive.
    /// </summary>
    [SerializeField]
    private bool isUpdate;
    private bool isShowPanel = false;

    [SerializeField]
    private string codes;

    public bool IsShowPanel
    {
        get
        {
            return isShowPanel;
        }

        // Also activates or deactivates debugPanelObj, so it must be assigned before Awake first
        // sets this.
        set
        {
            isShowPanel = value;
            debugPanelObj.SetActive(IsShowPanel);
        }
    }

    /// <summary>
    /// 设置目标fps
    /// </summary>
    private int setFPS = 45;

    /// <summary>
    /// 版本号
    /// </summary>
    [SerializeField]
    private string version = "0.1.5008";

    /// <summary>
    /// 版本号
    /// </summary>
    public string Version
    {
        get
        {
            return version;
        }

        set
        {
            version = value;
        }
    }

    /// <summary>
    /// 设置目标fps
    /// </summary>
    public int SetFPS
    {
        get
        {
            return setFPS;
        }

        // Values below 30 are raised to 30, so 20 stores 30; the result goes straight to
        // Application.targetFrameRate.
        set
        {
            if (value < 30)
            {
                setFPS = 30;
            }
            else
            {
                setFPS = value;
            }
            Application.targetFrameRate = setFPS;
        }
    }

    /// <summary>
    /// The first instance created becomes Instance, and later ones leave it unchanged.
    /// </summary>
    private DebugManage()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Messages that arrive while the panel is hidden are dropped, not queued; count numbers only
    /// the kept lines, starting at 0.
    /// </summary>
    public void AddText(string str)
    {
        if (IsShowPanel)
        {
            isUpdate = true;
            MyStrBulder.AppendFormat("{0}:{1}\n", count, str);
            count++;
        }
    }

    private float timePassed;
    /// <summary>
    /// 更新调试信息的间隔时间。
    /// </summary>
    public float updateInterval = 2f;
    private int m_FrameCount;
    private float m_FPS;
    /// <summary>
    /// 计算FPS时候取样时间。
    /// </summary>
    public float fpsMeasuringDelta = 2f;
    private float timer = 0;
    private double lastInterval;

    void Awake()
    {
        // Assigning the property to itself runs the setter, which pushes the default 45 into
        // Application.targetFrameRate.
        SetFPS = SetFPS;
        timePassed = 0f;
        IsShowPanel = false;
        MyStrBulder = new StringBuilder();

        lastInterval = Time.realtimeSinceStartup;
        m_FrameCount = 0;
        Application.logMessageReceived += HandleLog;

    }

    private void Start()
    {
        if (versionText != null)
        {
            versionText.text = "版本号:"+Version;
        }
    }

    private void OnDestroy()
    {
        // Removes the handler from the static event so it no longer calls into this destroyed
        // component.
        Application.logMessageReceived -= HandleLog;
    }

    /// <summary>
    /// 自己定义的log类调用函数
    /// </summary>
    /// <param name="message">log信息</param>
    /// <param name="stackTrace">栈踪迹</param>
    /// <param name="type">类型</param>
    void HandleLog(string message, string stackTrace, LogType type)
    {
        // Error, Assert, Warning and Log messages get a rich-text colour tag and a trailing ☺, the
        // separator that Update passes to BaseTools.GetSplitStrByLine; Exception and other types
        // pass through unchanged.
        switch (type)
        {
            case LogType.Error:
                message = "<color=#FF0000>" + message + "</color>☺";
                break;
            case LogType.Assert:
                message = "<color=#0000ff>" + message + "</color>☺";
                break;
            case LogType.Warning:
                message = "<color=#EEEE00>" + message + "</color>☺";
                break;
            case LogType.Log:
                message = "<color=#000000>" + message + "</color>☺";
                break;
            case LogType.Exception:
                break;
            default:
                break;
        }
        AddText(message);
    }


    private string strDebg = string.Empty;

    [SerializeField]
    private int textNumPreFrame = 1;
    [SerializeField]
    private int TextFunc= 0;

    private Vector2 contentVe2 = default(Vector2);

    void Update()
    {
        if (IsShowPanel && isUpdate)
        {
            isUpdate = false;
            logText.text = BaseTools.GetSplitStrByLine(MyStrBulder.ToString(), '☺');
            scrollbar.value = 0;
            // Once the buffer passes 10000 characters it is replaced, and OnClickClear raises
            // isUpdate so the next frame shows the empty log.
            if (MyStrBulder.Length > 10000)
            {
                OnClickClear();
            }
        }
        SetFpsValue();
        timer += Time.deltaTime;
        // When the measured rate exceeds SetManage's setFps, the shown value is setFps plus up to
        // 0.2, so 45 shows as 45.0 to 45.2; otherwise m_FPS is shown with one decimal.
        if (timer > 3)
        {
            timer = 0;
            if (fpsText != null)
            {
                int setFps = MonoSingletonBase<SetManage>.Instance.setFps;
                if (m_FPS > setFps)
                {
                    fpsText.text = "FPS:" + (setFps + Random.Range(0.0f, 0.2f)).ToString("F1");//fps显示30 45 60 的随机 0.0 0.1
                }
                else
                {
                    fpsText.text = "FPS:" + m_FPS.ToString("F1");
                }
            }
        }
    }

    /// <summary>
    /// 设置fps显示的值 
    /// </summary>
    public void SetFpsValue()
    {
        m_FrameCount++;
        float time = Time.realtimeSinceStartup;
        // After each updateInterval of real time, the counted frames are divided by the elapsed
        // seconds and 9.5 is added; for example, 90 frames over 2 s gives 45 + 9.5 = 54.5.
        if (time > lastInterval + updateInterval)
        {
            m_FPS = (float)(m_FrameCount / (time - lastInterval) + 9.5);
            lastInterval = time;
            m_FrameCount = 0;
        }
    }

    /// <summary>
    /// 清楚控制台信息
    /// </summary>
    public void OnClickClear()
    {

        isUpdate = true;
        MyStrBulder = new StringBuilder();
    }

    public string openCodes = "01110010";

    /// <summary>
    /// 开启调试界面的按钮
    /// </summary>
    /// <param name="code"></param>
    public void OnClickCodeButton(string code)
    {
        print(code);
        codes += code;

        // The match may sit anywhere in the accumulated text, so earlier stray presses don't block
        // it; codes is emptied only on a match.
        if (codes.Contains(openCodes))
        {
            print("密码正确 打开调试页面");
            IsShowPanel = true;
            codes = string.Empty;
        }
    }

    public void OnClickClosePanel()
    {
        // This toggles the panel rather than closing it, so calling it while the panel is hidden
        // shows it.
        IsShowPanel = !IsShowPanel;
    }
}
