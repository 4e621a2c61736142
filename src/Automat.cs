/*
 * Loads a state-machine script by numeric ID for its AutomatComponent and takes the entry state as
 * the next state. Parsed AutomatData is cached in a static dictionary shared by every instance, so
 * a later load of the same ID reuses that object at once. Otherwise the text asset is requested
 * from a resource bundle and Real_Load parses it in a callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Automat
{
    private AutomatComponent _automatComponent;

    public static Dictionary<UInt32, AutomatData> m_FileAutomatData = new Dictionary<UInt32, AutomatData>();


    private UInt32 m_nScriptID;

    private bool m_bFinishedLoad;


    public AutomatState m_pNextState;

    public AutomatState m_pState;
    public AutomatData m_pData;
    public Automat(AutomatComponent automatComponent)
    {
        m_bFinishedLoad = false;
        m_nScriptID = 0;
        m_pData = new AutomatData();
        _automatComponent = automatComponent;

    }

    public void ResetAllTimers()
    {
       

    }

    public void Awake()
    {

    }


    public void Load(UInt32 fileid)
    {
        m_nScriptID = fileid;
        if (m_FileAutomatData.ContainsKey(fileid))
        {
            m_pData = m_FileAutomatData[fileid];
            m_pNextState = m_pData.GetEntryState();
            m_pState = null;
            m_bFinishedLoad = true;
        }
        else
        {
            //script path
            ClientScriptsDef scripdef;
            if (ClientScriptsDef.mTemplateList.TryGetValue(m_nScriptID, out scripdef))
            {
                string name = scripdef.m_strScriptFileName;
                string path = name;

                // All scripts come from the one bundle named graphml; the template's file name
                // selects the asset inside it.
                string strUrl = ResourcePath.GraphmlDir + "graphml";
                LoadAutoMatFinishedProcessor processor = new LoadAutoMatFinishedProcessor();
                processor._callBack = Real_Load;
                processor._holder = _automatComponent.gameObject;
                ResourceManager.Instance.LoadObjectBundle(strUrl, name, (LoadFinishedProcessor)processor);
            }
            else
            {
                // With no template for the ID nothing is requested, so m_bFinishedLoad stays
                // false.
                Debuger.Log("Loading Script(ID " + m_nScriptID.ToString() + ") failed");
            }
        }
    }


    void Real_Load(UnityEngine.Object textObject, LoadFinishedProcessor _customParams)
    {
        TextAsset txtAsset = textObject as TextAsset;
        // Unity's bool conversion is false for a null or destroyed object, which includes a loaded
        // object that is not a TextAsset.
        if ((bool)txtAsset)
        {
            MemoryStream streams = new MemoryStream(txtAsset.bytes);

            m_pData.Load(streams, m_nScriptID);
            m_FileAutomatData[m_nScriptID] = m_pData;
            m_bFinishedLoad = true;
            m_pNextState = m_pData.GetEntryState();
            Resources.UnloadAsset(txtAsset);
        }
    }

}
