/*
 * Reads a bundled streaming-assets file either as lines or as bytes, one request of each kind at a
 * time. Each read coroutine waits until its busy flag clears, sets it and joins the name onto the
 * streaming assets path. It fetches the file with WWW when that path is a URL and from disk
 * otherwise, then leaves the result in a public field. The caller must take the result through the
 * matching Get method, which clears the busy flag so the next waiting read can go ahead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

using System.IO;

using UnityEngine.Networking;

public class ReadFromFile : MonoBehaviour
{
    public static ReadFromFile m;

    public string[] All_Lines_Result;
    public byte[] All_Bytes_Result;

    public bool BUSY_LINES;
    public bool BUSY_BYTES;

    public void Awake()
    {
        m = this;
    }

    public IEnumerator ReadAllLines(string path_name)
    {
        while (BUSY_LINES)
        {
            yield return null;
        }

        BUSY_LINES = true;
        // Cleared up front so a failed read leaves null, which callers check.
        All_Lines_Result = null;

        path_name = Path.Combine(Application.streamingAssetsPath, path_name);

        // Where streaming assets sit inside an archive, the combined path is a URL that File
        // cannot open, so WWW fetches it instead.
        if (path_name.Contains(@"://"))
        {
            WWW www = new WWW(path_name);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                www.Dispose();
                yield break;
            }

            // Splits on CR and LF and drops empty entries, so blank lines vanish and "a\r\n\r\nb"
            // yields two lines.
            All_Lines_Result = www.text.Split(new char[] { System.Environment.NewLine[0], '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            www.Dispose();
        }
        else
        {
            yield return null;

            if (!File.Exists(path_name))
            {
                Debug.Log(path_name + " does not exist.");
                yield break;
            }

            All_Lines_Result = File.ReadAllLines(path_name);
        }

        yield break;
    }

    public string[] GetAllLinesResult()
    {
        BUSY_LINES = false;
        return All_Lines_Result;
    }

    public IEnumerator ReadFromBytes(string path_name)
    {
        while (BUSY_BYTES)
        {
            yield return null;
        }

        BUSY_BYTES = true;
        All_Bytes_Result = null;

        path_name = Path.Combine(Application.streamingAssetsPath, path_name);

        if (path_name.Contains(@"://"))
        {
            WWW www = new WWW(path_name);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);
                www.Dispose();
                yield break;
            }

            All_Bytes_Result = www.bytes;
            www.Dispose();
        }
        else
        {
            yield return null;

            if (!File.Exists(path_name))
            {
                Debug.Log(path_name + " does not exist.");
                yield break;
            }

            All_Bytes_Result = File.ReadAllBytes(path_name);
        }

        yield break;
    }

    public byte[] GetAllBytesResult()
    {
        BUSY_BYTES = false;
        return All_Bytes_Result;
    }
}
