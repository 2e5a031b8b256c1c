/*
 * Queues URL downloads and runs them through a coroutine on the scene object named Main, keeping
 * all queue state in static fields. AddElementToLoad answers from the disk cache when it can;
 * otherwise it appends a cElementToLoad and indexes its URL. Process, called repeatedly, starts
 * the most recently queued pending element when none is marked as loading. PerformSearch downloads
 * it, and Callback_EndLoad caches the bytes, calls the element's callback and serves other pending
 * elements for the same URL. Init must run before any other member, because it creates the list
 * and dictionary.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class cWebLoader : MonoBehaviour
{
    /// <summary>
    /// param2 is the queue element, or null when the data came from the disk cache; data is null on
    /// error.
    /// </summary>
    public delegate void CallbackForResult(cWebLoader.eError error, string url, UnityEngine.Object param, cWebLoader.cElementToLoad param2, byte[] data);    
    public enum eError { ERROR_NOT, ERROR_WWW };
    public enum eLoadState {NOTHING,LOADING,LOADED,CALLBACKNOTEXIST,CALLBACKCALLED,ERROR};

    public class cElementToLoad
    {
        public int mIndex = 0;

        public cWebLoader.eLoadState mState = cWebLoader.eLoadState.NOTHING;
        public cWebLoader.CallbackForResult mCallback = null;
        public string mUrl = string.Empty;
        public UnityEngine.Object mParam = null;
        public ElemForLists mParam2 = null;  
        public float mProgress = 0;
        public bool mAlreadyAsked = false;


        public cElementToLoad(int index, cWebLoader.CallbackForResult callback, string url, UnityEngine.Object param, ElemForLists param2, bool alreadyAsked)
        {
            mState = cWebLoader.eLoadState.NOTHING;
            mCallback = callback;
            mUrl = url;
            mParam = param;
            mParam2 = param2;
            mProgress = 0;
            mIndex =index;
            mAlreadyAsked = alreadyAsked;
        }   
    }

    static System.Collections.ArrayList mElementToLoad = null;
    /// <summary>
    /// Maps each URL to the first element queued for it; later duplicates are not indexed.
    /// </summary>
    static Dictionary<string, cElementToLoad> mHastable = null;

    static cElementToLoad mElementLoading = null;

    static Texture2D mWhiteTex = null;

    /// <summary>
    /// Counts finished elements, including pending duplicates served by another element's download,
    /// and feeds the progress bar.
    /// </summary>
    static int mProcessedElementCount = 0;
    static int mWebLoadedElementCount = 0;
    static int mDuplicatedUrlElementCount = 0;

    static bool mIsLoading = false;
    static int mElementLoadingCount = 0;

    static int mProcessCount = 0;


    public static void Init()
    {
        mElementToLoad = new System.Collections.ArrayList();
        mHastable = new Dictionary<string, cElementToLoad>();
        mElementLoading = null;

        mIsLoading = false;

        mProcessedElementCount = 0;
        mWebLoadedElementCount = 0;
        mDuplicatedUrlElementCount = 0;
        mElementLoadingCount = 0;
        mWhiteTex = Resources.Load("Textures/white") as Texture2D;

        mProcessCount = 0;
    }

    public static void Process()
    {
        cElementToLoad elem = null;

        // The loop keeps overwriting elem, so the last pending element in the list wins, which is
        // why the PriorityToThisIfExist methods move an element to the end.
        foreach (cElementToLoad e in mElementToLoad)
        {
            if (e.mState == cWebLoader.eLoadState.NOTHING && mElementLoadingCount < cSettings.MaxElementToLoadAtSameTime)
            {
                elem = e;
            }
        }

        // mIsLoading holds back new downloads while one runs. If Load fails because Main is
        // missing, the element stays pending and is tried again on a later call.
        if (!mIsLoading && elem != null)
            Load(elem);

        ++mProcessCount;
    }

    public static void PriorityToThisIfExist(UnityEngine.Object obj)
    {
        foreach (cElementToLoad e in mElementToLoad)
        {
            if (e.mParam == obj && e.mState == cWebLoader.eLoadState.NOTHING)
            {
                int i = mElementToLoad.IndexOf(e);
                // Add followed by RemoveAt moves the element to the end, and the method returns at
                // once so the enumeration does not continue over the changed list.
                mElementToLoad.Add(e);
                mElementToLoad.RemoveAt(i);
                return;
            }
        }
    }


    public static void PriorityToThisIfExist(string url)
    {
        if (!mHastable.ContainsKey(url))
            return;
         
        foreach (cElementToLoad e in mElementToLoad)
        {
            if (e.mUrl == url && e.mState == cWebLoader.eLoadState.NOTHING)
            {
                int i = mElementToLoad.IndexOf(e);
                mElementToLoad.Add(e);
                mElementToLoad.RemoveAt(i);
                return;
            }
        }
    }

    public static void ClearAll()
    {
        mElementToLoad.Clear();
        mHastable.Clear();
        mElementLoading = null;

        mIsLoading = false;

        mProcessedElementCount = 0;
        mWebLoadedElementCount = 0;
        mDuplicatedUrlElementCount = 0;
    }

    public static bool AddElementToLoad(cWebLoader.CallbackForResult callback, string url, UnityEngine.Object param, ElemForLists param2, bool avoidIfUrlAlreadyAsked,out bool foundInCacheDisk)
    {
        foundInCacheDisk = false;

        byte[] data;

        //avoid reloading if in cache
        if (cSettings.UseCacheDisk && cCacheFile.GetItem(url, out data))
        {
            foundInCacheDisk = true;
            if (callback != null)
            {
                callback(cWebLoader.eError.ERROR_NOT, url, param, null, data);    
            }
            return false;
        }


        bool alreadyAsked = isUrlAlreadyAsked(url);
        if(avoidIfUrlAlreadyAsked && alreadyAsked)
        {
            // A skipped duplicate returns true without queuing anything.
            return true;
        }



        cElementToLoad elem = new cElementToLoad(mElementToLoad.Count, callback, url, param, param2, alreadyAsked);


        mElementToLoad.Add(elem);

        //still if it is not a loaded file, as it'll be loaded it is interesting to index it
        if(!mHastable.ContainsKey(url))
        {
            // Only the first element per URL is indexed, so GetElement returns that one.
            mHastable.Add(url, elem);
        }     

        // True when this URL was never queued before; false for a duplicate that was queued
        // anyway.
        return !alreadyAsked;
    }


    public static bool isUrlAlreadyAsked(string url)
    {
        return mHastable.ContainsKey(url);
    }


    public static cWebLoader.cElementToLoad  GetElement(string url)
    {
        if (!mHastable.ContainsKey(url))
            return null;
        return mHastable[url];
        
    }
    static bool Load(cElementToLoad elem)
    {
        // Static code cannot start coroutines, so the Main object's component runs them; without
        // it nothing starts.
        if (GameObject.Find("Main") == null)
            return false;
        if (GameObject.Find("Main").GetComponent<cWebLoader>() == null)
            return false;

        return GameObject.Find("Main").GetComponent<cWebLoader>().local_Load(elem);
 
    }

    bool local_Load(cElementToLoad elem)
    {
            elem.mState = eLoadState.LOADING;
            mElementLoading = elem;
            mIsLoading = true;
            mElementLoadingCount++;
            StartCoroutine( PerformSearch( elem ) );
            return true;
    }



    static void Callback_EndLoad(cWebLoader.eError error, WWW www, cElementToLoad elem)
    {
        if (elem == null)
            return;

        mProcessedElementCount++;
        mWebLoadedElementCount++;
        mElementLoadingCount--;

        if (error == cWebLoader.eError.ERROR_NOT)
        {
           // Only successful downloads go to the disk cache, so later AddElementToLoad calls for
           // that URL skip the network.
           if( cSettings.UseCacheDisk)
               cCacheFile.AddItem(elem.mUrl, www.bytes);
           elem.mState = eLoadState.LOADED;
        }
        else
        {
            elem.mState = eLoadState.ERROR;
            Debug.LogWarning("Load Error on elem " + elem.mIndex + "  " + www.error+"\nurl:"+ elem.mUrl);
            cEvents.OnLoadMapError(); 

        }


        if (elem.mCallback != null)
        {
             // Set before the call, replacing LOADED or ERROR, so the callback sees
             // CALLBACKCALLED.
             elem.mState = cWebLoader.eLoadState.CALLBACKCALLED;
            elem.mCallback(error, elem.mUrl, elem.mParam, elem,(error == eError.ERROR_NOT)? www.bytes:null);
        }
        else
        {
            elem.mState = eLoadState.CALLBACKNOTEXIST;
        }

        // Pending elements with the same URL get the same bytes and are marked LOADED without
        // their own download. After an error they stay pending and are fetched on their own later.
        if( error == cWebLoader.eError.ERROR_NOT && mHastable.ContainsKey(elem.mUrl))
        {
            foreach (cWebLoader.cElementToLoad e in mElementToLoad)
            {
                if (e.mState == cWebLoader.eLoadState.NOTHING && e.mUrl == elem.mUrl)
                {
                    e.mState = eLoadState.LOADED;
                    mProcessedElementCount++;
                    mDuplicatedUrlElementCount++;

                    if (e.mCallback != null)
                        e.mCallback(error, e.mUrl, e.mParam, e, www.bytes);
                }

            }
        }

        // Clearing the flags lets the next Process call start another download.
        mElementLoading = null;
        mIsLoading = false;
    }

    IEnumerator PerformSearch( cElementToLoad elem)
    {
        
        using (WWW www = new WWW(elem.mUrl))
        {
            while (!www.isDone)
            {
                elem.mProgress = www.progress;
                yield return null;
            }
            elem.mProgress = 1.0f;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("PerformSearch Error: " + www.error);
                Callback_EndLoad(cWebLoader.eError.ERROR_WWW, www, elem);
                yield break;
            }

            Callback_EndLoad(cWebLoader.eError.ERROR_NOT, www, elem);
        }

    }


    public static void DrawGUI(int x, int y)
    {
        // Progress compares processed elements with all queued elements; cache hits appear in
        // neither count.
        cGUIProgressBar.DrawGUI(x, y,
                                      cWebLoader.mProcessedElementCount,
                                      cWebLoader.mElementToLoad.Count, "Maps Loading  ",500);

    }
}
