using System.Text;
using UnityEngine;

public static class Util
{
    public static class Color
    {
        public static UnityEngine.Color SetAlpha(UnityEngine.Color color, float fAlpha)
        {
            color.a = fAlpha;
            return color;
        }
    }

    public static class Rect
    {
        /// <summary>
        /// Position and size move together; t is clamped to 0..1 as Mathf.Lerp does.
        /// </summary>
        public static UnityEngine.Rect Lerp(UnityEngine.Rect from, UnityEngine.Rect to, float t)
        {
            return new UnityEngine.Rect(
                Mathf.Lerp(from.x, to.x, t),
                Mathf.Lerp(from.y, to.y, t),
                Mathf.Lerp(from.width, to.width, t),
                Mathf.Lerp(from.height, to.height, t));
        }
    }

    public static class Platform
    {
        /// <summary>
        /// Asks Android's AudioManager whether another app is playing music.
        /// </summary>
        public static bool IsMusicPlaying()
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            using (AndroidJavaObject audioManager = activity.Call<AndroidJavaObject>("getSystemService", "audio"))
            {
                return audioManager.Call<bool>("isMusicActive");
            }
        }
    }

    /// <summary>
    /// Block colours as hex. 0 (an empty cell) is white, 200 and above (walls) black, and pieces
    /// 1..199 cycle through the palette: 1 is the first entry and 21 the first again.
    /// </summary>
    static readonly string[] BlockColors = new string[]
    {
        "e6194b", "3cb44b", "ffe119", "4363d8", "f58231",
        "911eb4", "46f0f0", "f032e6", "bcf60c", "fabebe",
        "008080", "e6beff", "9a6324", "fffac8", "800000",
        "aaffc3", "808000", "ffd8b1", "000075", "808080",
    };

    public static string GetHexColor(int nIndex)
    {
        if (nIndex <= 0)
            return "ffffff";
        if (nIndex >= 200)
            return "000000";
        return BlockColors[(nIndex - 1) % BlockColors.Length];
    }

    public static UnityEngine.Color GetBlockColor(int nIndex)
    {
        string hex = GetHexColor(nIndex);
        return new Color32(
            System.Convert.ToByte(hex.Substring(0, 2), 16),
            System.Convert.ToByte(hex.Substring(2, 2), 16),
            System.Convert.ToByte(hex.Substring(4, 2), 16),
            255);
    }

    /// <summary>
    /// The longest start of text that fits in nMaxBytes bytes of Encoding.Default, never splitting
    /// a character: with UTF-8, "ab가나" cut to 6 bytes gives "ab가".
    /// </summary>
    public static string StringCutOff(string text, int nMaxBytes)
    {
        int nLength = 0;
        int nBytes = 0;
        while (nLength < text.Length)
        {
            int nChars = char.IsSurrogatePair(text, nLength) ? 2 : 1;
            int nCharBytes = Encoding.Default.GetByteCount(text.ToCharArray(nLength, nChars));
            if (nBytes + nCharBytes > nMaxBytes)
                break;
            nBytes += nCharBytes;
            nLength += nChars;
        }
        return text.Substring(0, nLength);
    }

    /// <summary>
    /// Each transform moves into the other's parent keeping its local placement, so the two trade
    /// places.
    /// </summary>
    public static void SwapParents(Transform a, Transform b)
    {
        Transform parentA = a.parent;
        Transform parentB = b.parent;
        a.SetParent(parentB, false);
        b.SetParent(parentA, false);
    }

    /// <summary>
    /// Sets the layer of the object and of everything under it.
    /// </summary>
    public static void ChangeLayers(GameObject obj, int nLayer)
    {
        obj.layer = nLayer;
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            ChangeLayers(obj.transform.GetChild(i).gameObject, nLayer);
        }
    }

    public static StoreTransform SaveWorld(this Transform transform)
    {
        StoreTransform store = new StoreTransform();
        store.position = transform.position;
        store.rotation = transform.rotation;
        store.localScale = transform.localScale;
        return store;
    }

    /// <summary>
    /// The last nCount characters read as a number: "City_03".LastSubStringToInt(2) gives 3.
    /// </summary>
    public static int LastSubStringToInt(this string text, int nCount)
    {
        return int.Parse(text.Substring(text.Length - nCount));
    }
}
