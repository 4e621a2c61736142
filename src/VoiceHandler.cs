/*
 * A singleton voice-channel component that holds login, speaking and mute flags. Its lowercase
 * on... and notify... handlers only log their own name and raw payload. GET sends an HTTP request
 * and, for CREATE_ROOM, parses the flat JSON reply. A status of 200 together with a roomId stores
 * the channel, calls JoinChannel and sends the channel to every team member through GameSession.
 * Certificate checks accept a server only when no policy errors are reported.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using ZalleVik;

class VoiceHandler : MonoBehaviour {

    private static string SERVER_IP = "https://voice.example";
    private static string SERVER_PORT = "8443";
    private static string KEY = "YOUR_VOICE_SERVICE_KEY";

    static VoiceHandler mInstance = null;

    private string mChannel = string.Empty;

    private bool mLogin = false;
    private bool mStartSpeak = false;
    private bool mStartMute = false;

    public string VoiceChannel
    { 
        get { return mChannel; }
        set{ mChannel = value; }
    }
    public bool Speak { get { return mStartSpeak; } }

    /// <summary>
    /// Null until a VoiceHandler has run Awake; each later Awake replaces it.
    /// </summary>
    public static VoiceHandler Instance
    {
        get { return mInstance; }
    }

    void Awake()
    {
        mInstance = this;
    }


    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	}        

    void OnDestroy()
    {
    }

    private bool m_Inited = false;
    /// <summary>
    /// Only the first call gets past the m_Inited guard, because the flag is set on that call and
    /// every later call returns at once.
    /// </summary>
    public void InitVoice()
    {
        if(m_Inited)
            return;
        
        m_Inited = true;

    }

    /// <summary>
    /// Returns at once when mLogin is already true.
    /// </summary>
    void Login()
    {
        if (mLogin)
            return;
    }

    public void LogOut()
    {
        if (!mLogin)
            return;

    }

    public void JoinChannel()
    {
    }

    public void ExitChannel()
    {
    }

    public void StartSpeak()
    {
    }
    public void StartMute()
    {
    }
    public void Silence(string userId)
    {
    }

    public void UnSilence(string userId)
    {
    }

    public void Elevate(string userId)
    {
    }

    public void Demote(string userId)
    {
    }

    public void KickMember(string userId)
    {
    }

    /// <summary>
    /// Each handler below takes the service's reply as a string and logs its own name, a newline
    /// and that string through Debuger.
    /// </summary>
    public void onExit(string param)
    {

        Debuger.Log("onExit:\n" + param);
    }

    public void onJoinChannel(string param)
    {

        Debuger.Log("onJoinChannel:\n" + param);
    }

    public void onGetChannelMember(string param)
    {

        Debuger.Log("onGetChannelMember:\n" + param);
    }

    public void onGetUserNickname(string param)
    {

        Debuger.Log("onGetUserNickname:\n" + param);
    }

       
    public void onExitChannel(string param)
    {

        Debuger.Log("onExitChannel:\n" + param);
    }

    public void onRemoveChannelMember(string param)
    {

        Debuger.Log("onRemoveChannelMember:\n" + param);
    }

    public void onSilencedStateChanged(string param)
    {

        Debuger.Log("onSilencedStateChanged:\n" + param);
    }

    public void onMuteStateChanged(string param)
    {

        Debuger.Log("onMuteStateChanged:\n" + param);
    }

    public void onStartTalking(string param)
    {

        Debuger.Log("onStartTalking:\n" + param);
    }

    public void onStopTalking(string param)
    {

        Debuger.Log("onStopTalking:\n" + param);
    }

    public void notifyChannelMemberTypes(string param)
    {

        Debuger.Log("notifyChannelMemberTypes:\n" + param);
    }

    public void notifyChannelTalkMode(string param)
    {

        Debuger.Log("notifyChannelTalkMode:\n" + param);
    }

    public void onError(string param)
    {

        Debuger.Log("onError:\n" + param);
    }

    public void CreateChannel(int type,string roomName)
    {
    }

    public void DeleteChannel(string channel)
    {       
    }

    IEnumerator POST()
    {        
        yield return null;
    }

    IEnumerator GET(string url, ServerOP op)
    {      
        // Setting ServicePointManager.ServerCertificateValidationCallback is process-wide. Every
        // later HttpWebRequest in the app is checked by RemoteCertificateValidationCallback, not
        // just this one.
        ServicePointManager.ServerCertificateValidationCallback = (RemoteCertificateValidationCallback)RemoteCertificateValidationCallback;       

        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);        
        yield return request.GetResponse();

        if (op == ServerOP.CREATE_ROOM)
        {
            // Only CREATE_ROOM reads the body; the DELETE_ROOM branch does nothing with the reply.
            using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
            {
                using (StreamReader streamReader = new StreamReader(response.GetResponseStream()))
                {
                    string result = streamReader.ReadToEnd();

                    // At most one leading '{' and one trailing '}' are removed, leaving the
                    // comma-separated pair list.
                    if (result[0] == '{')
                    {
                        result = result.Substring(1);
                    }

                    if (result[result.Length - 1] == '}')
                    {
                        result = result.Substring(0,result.Length-1);
                    }
                    Debuger.Log(result);
                    // This splitter only handles a flat object: no nesting, and no commas inside
                    // keys or values. A pair splits at its first colon, and whitespace around keys
                    // and values is trimmed.
                    string[] pairs = result.Split(',');  
                    Dictionary<string, string> rdata = new Dictionary<string, string>();  
                    for (int i = 0; i < pairs.Length; i++)  
                    {  
                        string[] pair = pairs[i].Split(new char[] { ':' }, 2);  
                        if (pair.Length == 2)  
                        {  
                            pair[0] = pair[0].Trim();
                            pair[1] = pair[1].Trim();
                            string key = string.Empty;  
                            // A quoted key loses its first and last characters, so "roomId"
                            // becomes roomId. Keys of two characters or fewer are stored under
                            // string.Empty.
                            if (pair[0].Length > 2)  
                            {  
                                if (pair[0][0] == '"')  
                                {  
                                    key = pair[0].Substring(1, pair[0].Length - 2);  
                                }  
                                else  
                                {  
                                    key = pair[0];  
                                }  
                            }                          
                            // When a key repeats, the first value is kept and later ones are
                            // ignored.
                            if (!rdata.ContainsKey(key))  
                            {  
                                // A value starting with a quote loses its first and last
                                // characters; any other value, such as 200, is kept as trimmed
                                // text.
                                if (pair[1][0] == '"')  
                                {  
                                    rdata[key] = pair[1].Substring(1, pair[1].Length - 2);  
                                }  
                                else  
                                {  
                                    rdata[key] = pair[1];  
                                }  
                            }  
                        }  
                    }

                    // Whitespace is trimmed, so {"status": 200,...} reads as 200.
                    // Example: {"status":200,"roomId":"r1","x":1} sets the channel to r1.
                    if (rdata.Count>2 && rdata.ContainsKey("status") && rdata["status"] == "200" && rdata.ContainsKey("roomId"))
                    {
                        // Reached only when the reply has more than two distinct keys, so
                        // {"status":200,"roomId":"r1"} on its own is not enough. mChannel is set
                        // first, so VoiceChannel already returns the new room when JoinChannel and
                        // the team broadcast run.
                        mChannel = rdata["roomId"];
                        Debuger.Log("channel: " + mChannel);
                        Instance.JoinChannel();
                        GameSession.Instance.m_TeamHandler.SendVoiceChannelToAllMember(mChannel);
                    }
                }
            }
        }
        else if(op == ServerOP.DELETE_ROOM)
        {
        }
    }
    /// <summary>
    /// Accepts the server certificate only when SslPolicyErrors is None. Untrusted, name-mismatched
    /// or missing certificates make the request fail.
    /// </summary>
    public static bool RemoteCertificateValidationCallback( object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {  
        return sslPolicyErrors == SslPolicyErrors.None; 
     } 

    private class AcceptAllCertificatePolicy
    {
        public AcceptAllCertificatePolicy() { }

        /// <summary>
        /// Returns true only when certProb is 0, the code for a certificate check that found no
        /// problem.
        /// </summary>
        public bool CheckValidationResult(
            ServicePoint sPoint, X509Certificate cert,
            WebRequest wRequest, int certProb)
        {
            return certProb == 0;
        }
    }
}
