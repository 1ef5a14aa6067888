/*
 * Fetches one file over plain HTTP with a raw socket, splitting the work between a coroutine and
 * the per-frame Update. StartDownload connects on port 80, sends a GET, reads the header one line
 * per frame, checks the status and Content-Length, opens the output file and sets the downloading
 * state. Update then copies the waiting bytes into the file each frame and reports progress,
 * completion or a dropped connection through DOWNLOAD_ messages. The haltDownloading flag, set
 * from outside, closes the streams on the next frame.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using com.ootii.Messages;
using UnityEngine;

public class DownloadWorker : MonoBehaviour
{
    /// <summary>
    /// States are idle 0, downloading 1, error 2 and finished 3; only state 1 makes Update move
    /// data.
    /// </summary>
    public int STATE_DOWNLOADING = 1;
    public int STATE_ERR = 2;
    public int STATE_FINISHED = 3;
 
    private byte[] buffer = new byte[4096 * 6];
    
    private NetworkStream networkStream;
    private FileStream fileStream;
    private Socket client;

    /// <summary>
    /// Address family of the last successful connect, tried first on the next download; starts at
    /// 4.
    /// </summary>
    private int IPv = 4;


    public bool haltDownloading = false;

    public int state = 0;
    public int STATE_IDLE = 0;

    public int read = 0;
    /// <summary>
    /// bytesLoaded counts body bytes written so far and bytesTotal holds the Content-Length;
    /// DownloadController reads both for progress.
    /// </summary>
    public int bytesLoaded = 0;
    public int bytesTotal = 0;

    private long dummyCounter = 0;
    private long downloadCounter = 0;


    // Use this for initialization
    private void Start()
    {

    }


    // Update is called once per frame
    private void Update()
    {
        if (haltDownloading)
        {
            if (fileStream != null)
            {
                fileStream.Close();
            }
            // Past the header the socket is closed here; StartDownload closes it on a halt before.
            if (state == STATE_DOWNLOADING)
            {
                client.Close();
            }
            // The flag stays set; the state change alone stops the downloading branch below.
            state = STATE_FINISHED;
        }

        if (state == STATE_DOWNLOADING)
        {
            if (bytesLoaded < bytesTotal)
            {
                // Drains every waiting buffer in one frame, so a single frame can write many
                // 24,576-byte reads.
                while (networkStream.DataAvailable)
                {
                    read = networkStream.Read(buffer, 0, buffer.Length);
                    fileStream.Write(buffer, 0, read);
                    bytesLoaded += read;
                }
                // Readable with nothing to read: the server closed the connection before the end.
                if (bytesLoaded < bytesTotal && client.Poll(0, SelectMode.SelectRead) && !networkStream.DataAvailable)
                {
                    fileStream.Close();
                    client.Close();
                    state = STATE_ERR;
                    MessageDispatcher.SendMessageData("DOWNLOAD_ERROR", null, 0);
                    return;
                }
                MessageDispatcher.SendMessageData("DOWNLOAD_PROGRESS", null, 0);
            }
            else
            {
               
                // Reached once bytesLoaded reaches bytesTotal, so a zero Content-Length finishes
                // on the first frame.
                fileStream.Flush();
                fileStream.Close();
                client.Close();

                state = STATE_FINISHED;
                MessageDispatcher.SendMessageData("DOWNLOAD_FINISHED", null, 0);
            }
        }

    }


    public IEnumerator StartDownload(string uri, string dir)
    {

        read = 0;
        bytesLoaded = 0;

        string host     = Helper.Convertor.getHostName(uri);
        string filename = Path.GetFileName(uri);
        string query = "GET " + uri + " HTTP/1.1\r\nHost: " + host + "\r\nUser-Agent: undefined\r\nConnection: close\r\n\r\n";

        // The family used last time is tried first; if its connect throws, the other is tried, and
        // a second failure ends the coroutine with the exception.
        if (IPv == 4)
        {
            try
            {
                client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);
                client.Connect(Dns.GetHostEntry(host).AddressList[0], 80); //note: port 80 because http;
                IPv = 4;
            }
            catch
            {
                client = new Socket(AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.IP);
                client.Connect(Dns.GetHostEntry(host).AddressList[0], 80); //note: port 80 because http;
                IPv = 6;
            }
        }
        else
        {
            try
            {
                client = new Socket(AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.IP);
                client.Connect(Dns.GetHostEntry(host).AddressList[0], 80); //note: port 80 because http;
                IPv = 6;
            }
            catch
            {
                client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);
                client.Connect(Dns.GetHostEntry(host).AddressList[0], 80); //note: port 80 because http;
                IPv = 4;
            }
        }



        networkStream = new NetworkStream(client);

        byte[] bytes = Encoding.Default.GetBytes(query);
        networkStream.Write(bytes, 0, bytes.Length);

        BinaryReader bReader = new BinaryReader(networkStream, Encoding.Default);

        string response = string.Empty;
        string line;

        do
        {
            line = string.Empty;
            char character = '\0';
            // Reads a character at a time up to each CR, then skips the LF; the empty line that
            // ends the header stops the loop.
            while ((character = bReader.ReadChar()) != '\r')
            {
                line += character;
            }
            character = bReader.ReadChar(); //read off the '\n'

            response += line + "\r\n";
            yield return null;
        } while (line.Length > 0);

        string[] responseSplits = response.Split(' ');
        // The code is the second space-separated token, so a first line of "HTTP/1.1 200 OK" gives
        // "200".
        string httpStateCode = responseSplits[1];

        if (haltDownloading)
        {
            client.Close();
            state = STATE_FINISHED;
            yield break;
        }
        else if (!httpStateCode.Equals("200"))
        {
            client.Close();
            MessageDispatcher.SendMessageData("DOWNLOAD_ERROR", null, 0);
            state = STATE_ERR;
            yield break;
        }
        else
        {
            // No yield follows, so Update does not run between setting this state and opening the
            // file.
            state = STATE_DOWNLOADING;
        }


        // The lookbehind needs exactly one whitespace character after the colon; "Content-Length:
        // 1024" yields 1024.
        Regex reContentLength = new Regex(@"(?<=Content-Length:\s)\d+", RegexOptions.IgnoreCase);
        // Without a Content-Length (a chunked reply, say) the end of the file can't be told.
        if (!reContentLength.IsMatch(response))
        {
            client.Close();
            state = STATE_ERR;
            MessageDispatcher.SendMessageData("DOWNLOAD_ERROR", null, 0);
            yield break;
        }
        bytesTotal = (int)uint.Parse(reContentLength.Match(response).Value);


        if (!Directory.Exists(dir) )
        {
            Directory.CreateDirectory(dir);
        }

        string completePath = dir + "/" + filename;
        // An existing file of the same name is deleted, so each download replaces the earlier
        // copy.
        if ( File.Exists(completePath) ){
            File.Delete(completePath);
        }

        fileStream = new FileStream(completePath, FileMode.Create);

    }




}
