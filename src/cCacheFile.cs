/*
 * Keeps a disk cache of byte payloads keyed by name. Each item is stored as an XML index file that
 * describes it and a .cache file that holds its bytes, and both share one generated base name
 * under the app's persistent data folder. Init creates the folder and starts a background thread
 * that reads every index into an in-memory table and sums the recorded sizes. The initialized flag
 * turns on only when that scan ends, and until then adding, removing, reading and clearing do
 * nothing or report a miss. A running count serves both as load progress and as a suffix that
 * keeps new file names apart.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Threading;
using System;

public class cCacheFile
{
	static string		mCachePath;
	static Hashtable	mItemList = null;	//cCacheFileItem
	static bool			mHaveBeenInitialized;
	/// <summary>
	/// Counts the index files the scan processed, whether or not they parsed, then grows by one for
	/// each added item. It is reset to zero on clear.
	/// </summary>
	static int			mLoadedCount;
	/// <summary>
	/// Payload bytes in the cache: sizes are added from the recorded item sizes, but on removal the
	/// actual size of the .cache file is subtracted.
	/// </summary>
	static long			mTotalUsedSize;


	public static	void	Init()
	{
		mCachePath = Application.persistentDataPath + "/CacheFile/";
		mItemList = new Hashtable();
		mLoadedCount = 0;
		mTotalUsedSize = 0;

		

		if (!Directory.Exists(mCachePath))
		{
			Directory.CreateDirectory(mCachePath);
		}

		Thread thread = new Thread(new ThreadStart(ThreadLoop_LoadCache));
		thread.Start();
	}

	public static int GetItemCount()
	{
		return mItemList.Count;
	}

	public static Hashtable GetItemList()
	{
		return mItemList;
	}

	public static long GetTotalUsedSize()
	{
		return mTotalUsedSize;
	}


	public static bool HaveBeenInitialized()
	{
		return mHaveBeenInitialized;
	}


	/// <summary>
	/// The loop body runs once and ends with break, so the folder is scanned a single time, and the
	/// flag is set only after every index file has been tried.
	/// </summary>
	public static void ThreadLoop_LoadCache()
	{
		mLoadedCount = 0;

		while(Thread.CurrentThread.IsAlive)
		{
			string[] cachefiles = Directory.GetFiles(mCachePath,"*.xml");
			Debug.Log("Reading " + cachefiles.Length + " Files from Cache..."); 
			for (int n=0;n<cachefiles.Length;n++)
			{
				cCacheFileItem item = LoadItemInfo(cachefiles[n]);
				if (item != null)
				{
					mItemList.Add(item.Name,item);
					mTotalUsedSize += item.Size;
				}
				mLoadedCount ++;
			}
			break;
		}

		mHaveBeenInitialized = true;
	}

	public static void Process()
	{
	}

	static cCacheFileItem LoadItemInfo(string xmlFilename)
	{
		if (File.Exists(xmlFilename))
		{
			TextReader textReader = new StreamReader(xmlFilename);
			XmlReaderSettings readerSettings = new XmlReaderSettings();
			// With no resolver, the reader resolves no external resources named inside an index
			// file.
			readerSettings.XmlResolver = null;
			XmlReader xmlReader = XmlReader.Create(textReader,readerSettings);
			XmlSerializer deserializer = new XmlSerializer(typeof(cCacheFileItem));
			cCacheFileItem item = null;
			try
			{
				item = (cCacheFileItem)deserializer.Deserialize(xmlReader);
			}
			catch (InvalidOperationException)
			{
				// A partly written or damaged index is passed over.
			}
			xmlReader.Close();
			textReader.Close();
			return item;
		}
		return null;
	}

	/// <summary>
	/// Reads the whole file at this path and caches it under the path as its name.
	/// </summary>
	public static void AddItem(string filename)
	{
		if (!mHaveBeenInitialized)
			return;

		if (File.Exists(filename))
		{
			FileStream fileStream = File.OpenRead(filename);
			byte[] bt = new byte[fileStream.Length];
			fileStream.Read(bt,0,(int)fileStream.Length);
			fileStream.Close();

			AddItem(filename,bt);
		}
		else
			Debug.LogWarning("cCacheFile.AddItem: file not exist: "+filename);
	}

	/// <summary>
	/// An existing name is replaced by deleting its old files first. The index is then written
	/// before the payload, and the date and time parts of the file name are joined without zero
	/// padding.
	/// </summary>
	public static void AddItem(string name,byte[] bt)
	{
		if (!mHaveBeenInitialized)
			return;

		// Names are built from the current time down to milliseconds, and the count of items
		// saved, so two items saved within the same millisecond get different file names.
		string fname = DateTime.Now.Year + "_"
			+ DateTime.Now.Month + "_"
				+ DateTime.Now.Day + "__"
				+ DateTime.Now.Hour + "_"
				+ DateTime.Now.Minute + "_"
				+ DateTime.Now.Second + "_"
				+ DateTime.Now.Millisecond + "_"
				+ mLoadedCount;

		if (mItemList.Contains(name))
		{
			RemoveItem(name);
		}

		cCacheFileItem item = new cCacheFileItem(name,fname,bt.Length);
		mItemList.Add(name,item);
		mTotalUsedSize += bt.Length;

		
		TextWriter textWriter = new StreamWriter(mCachePath + fname + ".xml");
		XmlSerializer serializer = new XmlSerializer(typeof(cCacheFileItem));
		serializer.Serialize(textWriter,item);
		textWriter.Close();

		FileStream fs = File.Create(mCachePath + fname + ".cache");
		fs.Write(bt,0,bt.Length);
		fs.Close();

		mLoadedCount++;
	}

	public static long GetFileSIze(string name)
	{
		FileStream fileStream = File.OpenRead(name);
		long size = fileStream.Length;
		fileStream.Close();
		return size;
	}

	/// <summary>
	/// Deletes whichever of the two files exist and drops the entry. The size total falls only when
	/// the payload file still exists.
	/// </summary>
	public static void RemoveItem(string name)
	{
		if (!mHaveBeenInitialized)
			return;

		if (mItemList.Contains(name))
		{
			cCacheFileItem item = (cCacheFileItem)mItemList[name];

			if (File.Exists(mCachePath + item.FileName + ".xml"))
				File.Delete(mCachePath + item.FileName + ".xml");

			if (File.Exists(mCachePath + item.FileName + ".cache"))
			{
				mTotalUsedSize -= GetFileSIze(mCachePath + item.FileName + ".cache");
				File.Delete(mCachePath + item.FileName + ".cache");
			}
			mItemList.Remove(name);
		}
	}

	/// <summary>
	/// Returns false with bt left null when the name is unknown, and also, with a warning, when the
	/// name is known but its payload file is missing.
	/// </summary>
	public static bool GetItem(string filename,out byte[] bt)
	{
		bt = null;

		if (!mHaveBeenInitialized)
			return false;

		if (mItemList.Contains(filename))
		{
			cCacheFileItem item = (cCacheFileItem)mItemList[filename];
			FileStream fileStream = File.Exists(mCachePath + item.FileName + ".cache") ? File.OpenRead(mCachePath + item.FileName + ".cache") : null;
			if (fileStream != null)
			{
				bt = new byte[fileStream.Length];
				fileStream.Read(bt,0,(int)fileStream.Length);
				fileStream.Close();
				return true;
			}
			else
				Debug.LogWarning("cCacheFile.GetItem: Enable to find file: " + mCachePath + item.FileName + ".cache");
		}
		bt = null;
		return false;
	}

	/// <summary>
	/// Deletes every file in the folder, including any that no index names, then empties the table
	/// and resets both counters.
	/// </summary>
	public static void ClearCache()
	{
		if (!mHaveBeenInitialized)
			return;

		string[] cachefiles = Directory.GetFiles(mCachePath,"*.*");
		for (int n=0;n<cachefiles.Length;n++)
		{
			File.Delete(cachefiles[n]);
		}
		mItemList.Clear();
		mLoadedCount = 0;
		mTotalUsedSize = 0;
	}

	/// <summary>
	/// Shows the processed count against the table count and offers a button that clears the cache.
	/// </summary>
	public static void DrawGUI(int y)
	{
		cGUIProgressBar.DrawGUI(10,y,mLoadedCount,mItemList.Count,"CacheFileLoading  ",500);

		if (GUI.Button(new Rect(530,y,80,20),"ClearCache"))
			ClearCache();
	}
}

/// <summary>
/// XmlSerializer needs the public parameterless constructor, and the three public fields are what
/// each index file holds under the ItemInfo root.
/// </summary>
[XmlRoot("ItemInfo")]
public class cCacheFileItem
{
	public string Name;
	public string FileName;
	public long Size;

	public cCacheFileItem()
	{
	}
	public cCacheFileItem(string name,string fname,long size)
	{
		Name = name;
		FileName = fname;
		Size = size;
	}
}
