/*
 * Passes a title plus text or an image path to static methods of an Android Java helper class,
 * disposing the class wrapper when each method returns.
 */
using UnityEngine;

namespace Share
{
    public class NativeShare
    {
        public static void ShareText(string title, string msg)
        {
            using var javaClass = new AndroidJavaClass("com.library.nativeshare.Utils");
            javaClass.CallStatic("shareText", title, msg);
        }

        public static void ShareImage(string title, string imagePath)
        {
            using var javaClass = new AndroidJavaClass("com.library.nativeshare.Utils");
            javaClass.CallStatic("shareImage", title, imagePath);
        }
    }
}
