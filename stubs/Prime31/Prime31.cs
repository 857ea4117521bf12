// Stand-ins for the Prime31 plug-ins (adverts, Facebook and Twitter sharing, game services, the
// Android store review prompt). None of these services is rebuilt: each call prints what it was
// asked, parameters included.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prime31 {
    static class Plugin {
        internal static void Say(string call, params object[] parameters) => Console.WriteLine(call + "(" + string.Join(", ", parameters) + ")");
    }

    public static class Chartboost {
        public static void init(string iosAppId, string iosAppSignature, string androidAppId, string androidAppSignature, bool flag) =>
            Plugin.Say("Chartboost.init", iosAppId, iosAppSignature, androidAppId, androidAppSignature, flag);

        public static void cacheInterstitial(string location) => Plugin.Say("Chartboost.cacheInterstitial", location);
        public static void showInterstitial(string location) => Plugin.Say("Chartboost.showInterstitial", location);
    }

    public static class FacebookCombo {
        public static void init() => Plugin.Say("FacebookCombo.init");

        public static void showFacebookShareDialog(Dictionary<string, object> parameters) =>
            Plugin.Say("FacebookCombo.showFacebookShareDialog", parameters.Select(p => p.Key + ": " + p.Value).ToArray());
    }

    public static class TwitterCombo {
        public static void init(string consumerKey, string consumerSecret) => Plugin.Say("TwitterCombo.init", consumerKey, consumerSecret);
    }

    public static class GameServicesCombo {
        public static void showAchievements() => Plugin.Say("GameServicesCombo.showAchievements");
        public static void submitScore(int score) => Plugin.Say("GameServicesCombo.submitScore", score);
    }
}

public static class EtceteraAndroid {
    public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message) =>
        Prime31.Plugin.Say("EtceteraAndroid.askForReview", launchesUntilPrompt, hoursUntilFirstPrompt, hoursBetweenPrompts, title, message);
}
