/*
 * Singleton wrapper around the TGSDK ad SDK, active only when IsOpenAds is set. Awake registers an
 * initialization callback that sets user flags and three banner slots, initializes the SDK, then
 * registers logging callbacks and requests a preload; Start requests another. The Play methods
 * show a fixed ad scene when the SDK reports one ready and otherwise request a new preload. A
 * successful preload fills the scene list that LastScene, NextScene, ShowAd, ShowTestView and
 * CloseBanner index into.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Together;

public class TgAdsManage : MonoSingletonBase<TgAdsManage>
{
    [SerializeField]
    private bool isOpenAds = false;
    public bool IsOpenAds { get => isOpenAds; set => isOpenAds = value; }
    private string[] scenes;
    private int sceneIndex;
    private string[] sceneNames;
    static Action<String> lb;
   

    private void Awake()
    {
        if (IsOpenAds)
        {
            // The callback is assigned before Initialize is called, so it is in place when the SDK
            // reports completion.
            TGSDK.SDKInitFinishedCallback = (String msg) =>
            {
                // 设置初始化付费用户类型
                TGSDK.TagPayingUser(TGPayingUser.TGMediumPaymentUser, "CNY", 0, 0);


                print("TGSDK finished : " + msg);

                Debug.Log("TGSDK GetUserGDPRConsentStatus = " + TGSDK.GetUserGDPRConsentStatus());
                TGSDK.SetUserGDPRConsentStatus("yes");

                Debug.Log("TGSDK GetIsAgeRestrictedUser = " + TGSDK.GetIsAgeRestrictedUser());
                TGSDK.SetIsAgeRestrictedUser("no");

                // 媒体可以在SDK启动初始化完成后设置 Banner 的显示位置和尺寸，
                // 竖屏游戏建议放在屏幕底部中间位置展示，不遮挡游戏内容
                float bannerHeight = Screen.height * 0.123f;
                // bannerHeight is 12.3% of the screen height; at 1920 px it is about 236 px. The
                // three banners stack upward from the bottom edge, each bannerHeight tall.
                TGSDK.SetBannerConfig("banner0", "TGBannerNormal", 0, Display.main.systemHeight - bannerHeight, Display.main.systemWidth, bannerHeight,30);
                TGSDK.SetBannerConfig("banner1", "TGBannerNormal", 0, Display.main.systemHeight - 2 * bannerHeight, Display.main.systemWidth, bannerHeight,30);
                TGSDK.SetBannerConfig("banner2", "TGBannerNormal", 0, Display.main.systemHeight - 3 * bannerHeight, Display.main.systemWidth, bannerHeight,30);
            };

             TGSDK.Initialize("YOUR_TGSDK_APP_ID");
            PreloadAd();


        }
    }
    public void Log(string message)
    {
        Debug.Log("[TGSDK-Unity]  " + message);
    }
    void Start()
    {
        PreLoadAds();
    }
    public void PreLoadAds()
    {
        if (IsOpenAds)
        {
            // Does nothing with ads switched off; this is also the retry path of the Play methods.
            TGSDK.PreloadAd();
        }
    }
    public void PlayVidioAds()
    {
        if (IsOpenAds)
        {
            print("准备加载视频广告");
            // IsLookedAds is set right after ShowAd returns, not from AdCloseCallback, whose award
            // flag is only logged.
            if (TGSDK.CouldShowAd("YOUR_VIDEO_AD_SCENE_ID"))
            {
                TGSDK.ShowAd("YOUR_VIDEO_AD_SCENE_ID");
                print("加载完成");

                MonoSingletonBase<TechTreeManage>.Instance.IsLookedAds = true;
            }
            else
            {
                // When no ad is ready, a fresh preload is requested and the player is told to
                // retry.
                PreLoadAds();
                print("加载失败");
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("啊哦,加载未完成，已重新加载 请重试");
            }
        }
    }
    public void PlayStaffVidioAds()
    {
        if (IsOpenAds)
        {
            print("准备加载视频广告");
            if (TGSDK.CouldShowAd("YOUR_VIDEO_AD_SCENE_ID"))
            {
                TGSDK.ShowAd("YOUR_VIDEO_AD_SCENE_ID");
                print("加载完成");

                // On top of the PlayVidioAds flow, a shown ad here also calls
                // CompleteViewStaffAds.
                MonoSingletonBase<TradeManage>.Instance.CompleteViewStaffAds();
                MonoSingletonBase<TechTreeManage>.Instance.IsLookedAds = true;

            }
            else
            {
                PreLoadAds();
                print("加载失败");
                MonoSingletonBase<SystemNotice>.Instance.ShowSystemNotice("啊哦,加载未完成，已重新加载 请重试");
            }
        }
    }

    public void PlayWelcomeAds()
    {
        if (IsOpenAds)
        {
            print("准备加载欢迎广告");
            // The welcome ad only logs on failure; it neither re-preloads nor notifies the player.
            if (TGSDK.CouldShowAd("YOUR_WELCOME_AD_SCENE_ID"))
            {
                TGSDK.ShowAd("YOUR_WELCOME_AD_SCENE_ID");
                print("加载完成");
            }
            else
            {
                print("加载失败");
            }
        }
    }



    private void PreloadAd()
    {
        // Every callback other than preload success only logs through Log, which adds a fixed SDK
        // prefix.
        TGSDK.PreloadAdSuccessCallback = (String msg) =>
        {
            Log("PreloadAdSuccessCallback : " + msg);
            // The success message is split on commas into scene IDs; each display name gets the
            // ID's first four characters in brackets, so every ID must be at least four characters
            // long.
            scenes = System.Text.RegularExpressions.Regex.Split(msg, ",", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            sceneNames = new string[scenes.Length];
            for (int i = 0; i < scenes.Length; i++)
            {
                string scene = scenes[i];
                string sceneName = TGSDK.GetSceneNameById(scene);
                sceneNames[i] = sceneName + "(" + scene.Substring(0, 4) + ")";
            }
            RefreshSceneId();
        };

        TGSDK.PreloadAdFailedCallback = (String msg) =>
        {
            Log("PreloadAdFailedCallback : " + msg);
        };

        TGSDK.InterstitialLoadedCallback = (String msg) =>
        {
            Log("InterstitialLoadedCallback : " + msg);
        };

        TGSDK.InterstitialVideoLoadedCallback = (String msg) =>
        {
            Log("InterstitialVideoLoadedCallback : " + msg);
        };

        TGSDK.AwardVideoLoadedCallback = (String msg) =>
        {
            Log("AwardVideoLoadedCallback : " + msg);
        };

        TGSDK.AdShowSuccessCallback = (String scene, String msg) =>
        {
            Log("AdShow : " + scene + " SuccessCallback : " + msg);
        };

        TGSDK.AdShowFailedCallback = (String scene, String msg, String err) =>
        {
            Log("AdShow : " + scene + " FailedCallback : " + msg + ", " + err);
        };

        TGSDK.AdCloseCallback = (String scene, String msg, bool award) =>
        {
            Log("AdClose : " + scene + " Callback : " + msg + " Award : " + award);
        };

        TGSDK.AdClickCallback = (String scene, String msg) =>
        {
            Log("AdClick : " + scene + " Callback : " + msg);
        };

        // The preload is requested after all callbacks are registered, so its result reaches them.
        TGSDK.PreloadAd();
    }
    void RefreshSceneId()
    {
        if (scenes != null && scenes.Length > 0)
        {

        }
    }
    public void LastScene()
    {
        // sceneIndex is kept between 0 and the last scene index; NextScene reads scenes, so it
        // needs a successful preload first.
        if (sceneIndex > 0)
        {
            sceneIndex--;
            RefreshSceneId();
        }
    }
    public void NextScene()
    {
        if (sceneIndex < scenes.Length - 1)
        {
            sceneIndex++;
            RefreshSceneId();
        }
    }
    public void ShowAd()
    {
        // scenes is only filled by PreloadAdSuccessCallback, so ShowAd, ShowTestView and
        // CloseBanner need that callback to have run.
        var scene = scenes[sceneIndex];
        if (TGSDK.CouldShowAd(scene))
        {
            TGSDK.ShowAd(scene);
        }
        else
        {
            Log("Scene " + scene + " could not to show");
        }
    }
    public void ShowTestView()
    {
        var scene = scenes[sceneIndex];
        TGSDK.ShowTestView(scene);
    }
    public void CloseBanner()
    {
        var scene = scenes[sceneIndex];
        TGSDK.CloseBanner(scene);
    }

}
