/*
 * Detects right-to-left text. Awake registers the object as a singleton that survives scene loads.
 * IsAnyRightToLeft checks each char against the Hebrew and Arabic blocks. CheckRemote instead
 * looks up code points in a set that DownloadRtlSymbols builds from Unicode character data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class RtlSymbols : MonoBehaviour
{
    public static RtlSymbols Instance { get; private set; }

    private IEnumerable<int> _rtlSymbols;

    public bool IsAnyRightToLeft(string text)
    {
        return text.Any(IsRtl);
    }

    private static bool IsRtl(char ch)
    {
        return (ch >= 0x0600 && ch <= 0x06FF) || (ch >= 0x0590 && ch < 0x0600);
    }

    /// <summary>
    /// Works on full code points: ConvertToUtf32 joins a surrogate pair, and the extra step skips
    /// its low half. It needs _rtlSymbols to be filled first.
    /// </summary>
    private bool CheckRemote(string text)
    {
        for (int x = 0; x < text.Length; x++)
        {
            int i = char.ConvertToUtf32(text, x);
            if (_rtlSymbols.Contains(i))
                return true;

            x += char.IsSurrogatePair(text, x) ? 1 : 0;
        }
        return false;
    }


    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
    }

    private IEnumerator DownloadRtlSymbols()
    {
        WWW www = new WWW("http://www.unicode.org/Public/6.0.0/ucd/UnicodeData.txt");
        yield return www;

        if(!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("[LanmezaMobileAdapter] -> Start: Error = " + www.error);
            _rtlSymbols = new List<int>();
            yield break;
        }
       // Field 0 of each record is the hex code point and field 4 is the bidirectional class; R
       // and AL mark right-to-left characters. The query is lazy, so each Contains call runs it
       // again.
       _rtlSymbols = www.text
            .Split('\n').Where(record => !string.IsNullOrEmpty(record))
            .Select(record => new { First = record, Last = record.Split(';') })
            .Where(a => a.Last[4] == "R" || a.Last[4] == "AL")
            .Select(a => int.Parse(a.Last[0], System.Globalization.NumberStyles.HexNumber));

        Debug.Log("[LanmezaMobileAdapter] -> DownloadRtlSymbols: count = " + _rtlSymbols.Count());
    }
}
