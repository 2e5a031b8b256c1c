using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Base for one map image provider: keeps its settings file (access key and address template) and
/// builds request addresses for square images.
/// </summary>
public abstract class cProvider
{

    //Attributes
    #region Atributes

    //Provider
    //=================================================
    protected eProvider mProvider;

    //Mask
    //=================================================
    static private Texture2D mMask;

    #endregion

    //Init
    #region Init
    ///////////////////////////////////////////////////
    //
    // Constructor
    //
    ///////////////////////////////////////////////////

    public cProvider(eProvider provider, bool useKey)
    {
        mProvider = provider;
        mUseKey = useKey;
    }

    ///////////////////////////////////////////////////
    //
    // Init
    //
    ///////////////////////////////////////////////////

    protected bool mHaveBeenInitialized = false;

    /// <summary>
    /// Loads settings from "&lt;persistent data path&gt;/&lt;provider&gt;.xml" if that file exists.
    /// Returns false when there is no file, leaving mSettings unchanged; the initialized flag is
    /// set either way, so BuildURL does not retry.
    /// </summary>
    public bool Init()
    {
        //Create path name
        string lPathName = Application.persistentDataPath + "/" + mProvider.ToString() + ".xml";

        //If a settings file exists then load info
        if (System.IO.File.Exists(lPathName))
        {
            //Create reader
            TextReader lFileStreamReader = new StreamReader(lPathName);

            //Create XmlSerializer
            XmlSerializer lXmlSerializer = new XmlSerializer(typeof(ProviderInfo));

            //Create XmlReader that does not resolve external resources
            XmlReaderSettings lReaderSettings = new XmlReaderSettings();
            // A null resolver keeps the reader from fetching external entities or DTDs named in
            // the settings file.
            lReaderSettings.XmlResolver = null;
            XmlReader lXmlReader = XmlReader.Create(lFileStreamReader, lReaderSettings);

            //Read settings from file
            mSettings = (ProviderInfo)lXmlSerializer.Deserialize(lXmlReader);

            //Close reader
            lFileStreamReader.Close();

            //Set flag
            mHaveBeenInitialized = true;

            //Done
            return true;

        }

        //Set flag
        mHaveBeenInitialized = true;

        //Done
        return false;

    }

    #endregion

    //Provider
    #region Provider
    ///////////////////////////////////////////////////
    //
    // Provider Settings
    //
    ///////////////////////////////////////////////////

    protected ProviderInfo mSettings = null;

    /// <summary>
    /// Needs mSettings to be set by Init or BuildDefaultSettings first; the new key is written to
    /// disk at once.
    /// </summary>
    public void SetKey(string key)
    {
        mSettings.Key = key;
        SaveSettings();
    }

    public string GetKey()
    {
        return mSettings.Key;
    }

    /// <summary>
    /// Changes which settings file Init and SaveSettings use, since the path is built from
    /// mProvider.
    /// </summary>
    public void SetProvider(eProvider pro)
    {
        mProvider = pro;
    }

    /// <summary>
    /// Replaces the current settings with the given key and template and overwrites the provider's
    /// settings file.
    /// </summary>
    protected void BuildDefaultSettings(string key, string templateUrl)
    {
        //Create new settings
        mSettings = new ProviderInfo(mProvider, key, templateUrl);

        //Save settings
        SaveSettings();

    }

    /// <summary>
    /// Overwrites the whole file for mProvider; does nothing while no settings exist.
    /// </summary>
    protected void SaveSettings()
    {
        //Validate settings
        if (mSettings == null)
        {
            return;
        }

        //Create path name
        string lPathName = Application.persistentDataPath + "/" + mProvider.ToString() + ".xml";

        //Build Writer
        TextWriter lTextWriter = new StreamWriter(lPathName);

        //Create XmlSerializer
        XmlSerializer lXmlSerializer = new XmlSerializer(typeof(ProviderInfo));

        //Write settings to file
        lXmlSerializer.Serialize(lTextWriter, mSettings);

        //Close writer
        lTextWriter.Close();

    }


    #endregion

    //URL
    #region URL

    //Key
    //=================================================
    protected bool mUseKey = true;

    //Addressed
    //=================================================
    public abstract string BuildURL(double lat, double lng, int zoom, int size);

    #endregion

    //Mask
    #region Mask

    ///////////////////////////////////////////////////
    //
    // Mask
    // 
    ///////////////////////////////////////////////////

    static public Texture2D GetMask()
    {
        //Enabled
        if (cSettings.UseMask == false)
        {
            // Masking is switched off, so no texture is loaded or returned.
            return null;
        }

        //No mask
        if (mMask == null)
        {
            //Load it
            mMask = Resources.Load("Textures/mask512") as Texture2D;
        }

        //Return saved mask
        return mMask;

    }

    #endregion

}
