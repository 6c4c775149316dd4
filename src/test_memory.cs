/*
 * On each enable, logs the graphics and system memory sizes. If a file is set and exists, it also
 * dumps the file's contents to the log.
 */
using UnityEngine;
using System.IO;

public class test_memory : MonoBehaviour
{
    FileInfo info;

    void Awake()
    {
    }

    void OnEnable()
    {
        Debug.Log(string.Format("gfx ram: {0}, sys ram: {1}", SystemInfo.graphicsMemorySize, SystemInfo.systemMemorySize));

        if (info != null)
        {
            if (info.Exists)
            {
                using (FileStream stream = info.Open(FileMode.Open))
                {
                    // Read the source file in chunks until its end.
                    byte[] bytes = new byte[256];
                    int n;
                    // Each log entry holds at most 256 bytes, decoded with the platform default
                    // encoding. Only the n bytes actually read are decoded, so the final short
                    // chunk is not padded.
                    while ((n = stream.Read(bytes, 0, bytes.Length)) > 0)
                    {
                        Debug.Log(System.Text.Encoding.Default.GetString(bytes, 0, n));
                    }
                }
            }
            else
            {
                // Logs the path text of the FileInfo inside angle brackets.
                Debug.LogWarning("Couldn't find <" + info + ">");
            }
        }
    }
}
