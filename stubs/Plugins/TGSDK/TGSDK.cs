// Stand-in for the TGSDK ad SDK (namespace Together); a plain stand-in: no ad is ever ready unless a test makes one ready.
using System;
using System.Collections.Generic;

namespace Together
{
    public enum TGPayingUser
    {
        TGNonPayingUser,
        TGSmallPaymentUser,
        TGMediumPaymentUser,
        TGBigPaymentUser
    }

    public static class TGSDK
    {
        public static Action<string> SDKInitFinishedCallback;
        public static Action<string> PreloadAdSuccessCallback;
        public static Action<string> PreloadAdFailedCallback;
        public static Action<string> InterstitialLoadedCallback;
        public static Action<string> InterstitialVideoLoadedCallback;
        public static Action<string> AwardVideoLoadedCallback;
        public static Action<string, string> AdShowSuccessCallback;
        public static Action<string, string> AdClickCallback;
        public static Action<string, string, string> AdShowFailedCallback;
        public static Action<string, string, bool> AdCloseCallback;

        static readonly HashSet<string> readyScenes = new HashSet<string>();
        static string gdprConsentStatus = string.Empty;
        static string ageRestrictedUser = string.Empty;

        /// <summary>Only tests call this: makes an ad of the scene ready (or not) for one ShowAd.</summary>
        public static void SetAdReadyForTest(string sceneId, bool ready)
        {
            if (ready) readyScenes.Add(sceneId);
            else readyScenes.Remove(sceneId);
        }

        public static void Initialize(string appId)
        {
            SDKInitFinishedCallback?.Invoke(appId);
        }

        public static void PreloadAd()
        {
            PreloadAdFailedCallback?.Invoke("no ad available");
        }

        public static bool CouldShowAd(string sceneId)
        {
            return readyScenes.Contains(sceneId);
        }

        public static void ShowAd(string sceneId)
        {
            if (!readyScenes.Remove(sceneId))
            {
                AdShowFailedCallback?.Invoke(sceneId, string.Empty, "ad not ready");
                return;
            }
            AdShowSuccessCallback?.Invoke(sceneId, string.Empty);
            AdCloseCallback?.Invoke(sceneId, string.Empty, true);
        }

        public static string GetSceneNameById(string sceneId)
        {
            return string.Empty;
        }

        public static void ShowTestView(string sceneId) { }

        public static void CloseBanner(string sceneId) { }

        public static void SetBannerConfig(string sceneId, string type, float x, float y, float width, float height, int interval) { }

        public static void TagPayingUser(TGPayingUser user, string currency, float currentAmount, float totalAmount) { }

        public static string GetUserGDPRConsentStatus() { return gdprConsentStatus; }

        public static void SetUserGDPRConsentStatus(string status) { gdprConsentStatus = status; }

        public static string GetIsAgeRestrictedUser() { return ageRestrictedUser; }

        public static void SetIsAgeRestrictedUser(string status) { ageRestrictedUser = status; }
    }
}
