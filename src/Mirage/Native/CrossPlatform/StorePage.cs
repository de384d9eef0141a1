/*
 * Opens the game's store listing from inside the app, based on the runtime platform. On iOS it
 * builds an itms-apps URL and opens it with Application.OpenURL; on Android it starts a VIEW
 * intent through the Java bridge. On any other platform both public methods do nothing. On Android
 * the review request opens the same game page as OpenGamePage.
 */
using UnityEngine;

namespace Pelsara.Mirage.Native.CrossPlatform
{
    public static class StorePage
    {
        /// <summary>
        /// App Store id formatted into each iOS URL.
        /// </summary>
        private const string iosAppAppleId = "APP_STORE_APP_ID";

        public static void OpenReviewPage()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    OpenIOSReviewPage();
                    break;
                case RuntimePlatform.Android:
                    OpenAndroidGamePage();
                    break;
            }
        }

        public static void OpenGamePage()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    OpenIOSGamePage();
                    break;
                case RuntimePlatform.Android:
                    OpenAndroidGamePage();
                    break;
            }
        }

        #region IOS
        private static void OpenIOSReviewPage()
        {
            string iosUrlScheme = string.Empty;
            // Below major version 11 the legacy write-review URL is used; otherwise the plain app
            // page is used.
            if(GetIOSMajorVersion() < 11)
            {
                iosUrlScheme = string.Format("itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id={0}&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software&action=write-review", iosAppAppleId);
            }
            else
            {
                iosUrlScheme = GetIOS11GamePage();
            }
            Application.OpenURL(iosUrlScheme);
        }

        private static void OpenIOSGamePage()
        {
            string iosUrlScheme = string.Empty;
            if(GetIOSMajorVersion() < 11)
            {
                iosUrlScheme = GetIOSGamePage();
            }
            else
            {
                iosUrlScheme = GetIOS11GamePage();
            }
            Application.OpenURL(iosUrlScheme);
        }

        private static string GetIOSGamePage()
        {
            return string.Format("itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id={0}&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software", iosAppAppleId);
        }

        private static string GetIOS11GamePage()
        {
            return string.Format("itms-apps://itunes.apple.com/app/id{0}", iosAppAppleId);
        }
        #endregion

        #region Android
        private static void OpenAndroidGamePage()
        {
            // The intent is started from the running Unity activity, which is fetched through
            // UnityPlayer.currentActivity.
            AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = javaClass.GetStatic<AndroidJavaObject>("currentActivity");

            // Tries the market scheme first. If startActivity throws, it falls back to the web
            // store URL, which a browser can open.
            try
            {
                currentActivity.Call("startActivity", IntentForStoreUrl("market://details"));
            }
            catch
            {
                currentActivity.Call("startActivity", IntentForStoreUrl("https://play.google.com/store/apps/details"));
            }
        }

        private static AndroidJavaObject IntentForStoreUrl(string url)
        {
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            // Builds the URL as the given base plus "?id=" and the application identifier, then
            // parses it into an android.net.Uri.
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", string.Format("{0}?id={1}", url, Application.identifier));

            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", intentClass.GetStatic<string>("ACTION_VIEW" ), uriObject);

            // NO_HISTORY keeps the store page out of the back stack. On API 21 and later
            // NEW_DOCUMENT is added, and earlier versions get CLEAR_WHEN_TASK_RESET.
            int intentFlags = intentClass.GetStatic<int>("FLAG_ACTIVITY_NO_HISTORY") | intentClass.GetStatic<int>("FLAG_ACTIVITY_MULTIPLE_TASK");
            if (GetAndroidSDKVersion() >= 21)
            {
                intentFlags |= intentClass.GetStatic<int>("FLAG_ACTIVITY_NEW_DOCUMENT");
            } 
            else
            {
                intentFlags |= intentClass.GetStatic<int>("FLAG_ACTIVITY_CLEAR_WHEN_TASK_RESET");
            }

            // addFlags returns the same Intent, so its return value can be ignored.
            intentObject.Call<AndroidJavaObject>("addFlags", intentFlags);

            return intentObject;
        }
        #endregion

        #region Helpers
        private static int GetAndroidSDKVersion()
        {
            // Detect the android sdk version on Android
            using (var version = new AndroidJavaClass("android.os.Build$VERSION"))
            {
                // The using block disposes the Java class reference after SDK_INT is read.
                return version.GetStatic<int>("SDK_INT");
            }
        }

        private static int GetIOSMajorVersion()
        {
            return -1;
        }
        #endregion
    }
}
