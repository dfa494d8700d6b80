// Stand-in for Simple Android Notifications (namespace Assets.SimpleAndroidNotifications), which the scripts import but take nothing from: written from the game's imports.
namespace Assets.SimpleAndroidNotifications { internal static class Imported { } }
