// Stand-in for Firebase Analytics (Firebase.Analytics): GameDataController imports the namespace and calls
// nothing in it.
namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
    }
}
