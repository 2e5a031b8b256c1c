/*
 * Polls the map server for an XML description of current flights and parses it with XmlSerializer.
 * Each Process call adds Time.deltaTime to a timer, and once the poll interval has passed since
 * the last reply, CheckXML queues a web request. Its answer comes back through CallbackLoadXML,
 * which stores the parsed cXmlDesc and sets mLoadState_Xml. On success it also hands the data to
 * cEvents.OnNewFlightgearData. DrawGUI draws whatever was last parsed, and the file-based
 * DeSerializeXmlDesc and SerializeSXmlDesc share one test file in the persistent data folder.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using System;



public class cFlightgearData
{
    /// <summary>
    /// Loading means a request is pending; every other state lets the poll timer run.
    /// </summary>
    public static eDataLoadState mLoadState_Xml;

    /// <summary>
    /// Seconds since the last reply was handled; it is reset in CallbackLoadXML, not when the
    /// request is sent.
    /// </summary>
    static float mElapsedTimeSinceLastCheck;
    static float mElapsedTimeChecking;

    static cXmlDesc mXmlDesc = null;

    public cFlightgearData()
    {

    }

    public static void Init()
    {
    }

    public static void Process()
    {
        // While a request is pending only the pending time grows, so no second request is queued
        // until the callback runs.
        switch(mLoadState_Xml)
        {
            case eDataLoadState.Loading:
                mElapsedTimeChecking += Time.deltaTime;
                break;
            case eDataLoadState.Nothing:
            case eDataLoadState.Loaded:
            case eDataLoadState.Error:
                mElapsedTimeSinceLastCheck += Time.deltaTime;
                if (mElapsedTimeSinceLastCheck > Settings.TimeBetweenPool)
                {
                    CheckXML();  
                }
                break;
        }
    }
  
    public static void CheckXML()
    {
        fwWebLoader.AddElementToLoad(new fwWebLoader.CallbackForResult(CallbackLoadXML), cMainLogic.mMapServer + Settings.EndAddress , null,false);

        mLoadState_Xml = eDataLoadState.Loading;
        
        mElapsedTimeChecking = 0;
    }

    /// <summary>
    /// A response without "fg_server", or one that cannot be read, is treated as a wrong page even
    /// when the HTTP request succeeded, and no message box is shown.
    /// </summary>
    public static void CallbackLoadXML(fwWebLoader.eError error, string url, UnityEngine.Object param, WWW www)
    {
        // A transport error clears the last parsed data, so DrawGUI draws nothing until a later
        // poll succeeds.
        if (string.IsNullOrEmpty(www.error) == false) 
 	    { 
            Debug.LogWarning("Error = "+error);
            mXmlDesc = null;
            mLoadState_Xml = eDataLoadState.Error;
            cEvents.OnLoadMapXmlError();
        }
        else if(!www.text.Contains("fg_server"))
        {
            Debug.LogWarning("Error = 404 Not Found or other");
            mXmlDesc = null;
            mLoadState_Xml = eDataLoadState.Error;
        }
        else
        {
            Debug.LogWarning("CheckXML in "+mElapsedTimeChecking+" seconds");
            // XmlSerializer reports malformed or mismatched XML as InvalidOperationException, so a
            // bad reply only marks the state as Error.
            try
            {
                mXmlDesc = DeSerializeXmlDesc(www.text);
                mLoadState_Xml = eDataLoadState.Loaded;
                cEvents.OnNewFlightgearData(mXmlDesc);
            }
            catch (InvalidOperationException)
            {
                mXmlDesc = null;
                mLoadState_Xml = eDataLoadState.Error;
            }
        }



        // Reset on every path, so the next poll waits a full interval after this reply, whether it
        // succeeded or not.
        mElapsedTimeSinceLastCheck = 0;
    }


    
    /// <summary>
    /// deserializes my sample XML-file
    /// </summary>
    /// <returns></returns>
    public static cXmlDesc DeSerializeXmlDesc()
    {
        // Reads the same file SerializeSXmlDesc writes; File.ReadAllText throws if the file does
        // not exist.
        string fullFilePath = Application.persistentDataPath + "/"+ "TestStreamDesc.xml";
       
        string text = File.ReadAllText(fullFilePath);

        return DeSerializeXmlDesc(text);
    }

    /// <summary>
    /// deserializes the given XML text
    /// </summary>
    /// <returns></returns>
    public static cXmlDesc DeSerializeXmlDesc(string text)
    {
        TextReader tr = new StringReader(text); 
        XmlReader xr = XmlReader.Create(tr);
        XmlSerializer serializer = new XmlSerializer(typeof(cXmlDesc));
        cXmlDesc deserialized_XmlDesc = (cXmlDesc)serializer.Deserialize(xr);
        xr.Close();
        tr.Close();        
        
        return deserialized_XmlDesc;
    }
    #region methodes
    /*********************
     * Serialize a new instance of myStats.
     * ********************/

    public static void SerializeSXmlDesc()
    {
        // Sample data with a pilot count of "3" and two default plane entries; it is written out,
        // then read back so the produced XML can be logged.
        cXmlDesc myStats = new cXmlDesc();
        myStats.mPilotCount = "3";
        myStats.mPlanesDesc = new List<cPlaneDesc>();
        myStats.mPlanesDesc.Add(new cPlaneDesc());
        myStats.mPlanesDesc.Add(new cPlaneDesc());
        string fullFilePath = Application.persistentDataPath + "/" + "TestStreamDesc.xml";
        Debug.Log(fullFilePath);
          
          TextWriter tw = new StreamWriter(fullFilePath);
          XmlSerializer serializer = new XmlSerializer(typeof(cXmlDesc));
          serializer.Serialize(tw, myStats);
          tw.Close();

        string filePath = fullFilePath;
        StreamReader reader;
        string line1 = string.Empty; string content = string.Empty;
        reader = File.OpenText(filePath);
        line1 = reader.ReadLine();
	    content = line1;        
         
        // The final ReadLine returns null, which concatenates as an empty string, so the logged
        // content ends with one extra newline.
        while (line1 != null)
        {
            line1 = reader.ReadLine();
            content += "\n" + line1;  
        }
        Debug.Log(content);
        reader.Close();
    }
    #endregion
    public static void DrawGUI()
    {
        // Null until the first successful parse and again after any failed poll.
        if (mXmlDesc == null)
            return;
        mXmlDesc.DrawGUI();
    }

}
