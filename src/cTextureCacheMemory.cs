/*
 * Caches textures by string key and tracks how recently each was used, so callers can free memory
 * under several policies. AddTexture stores an ElemForLists in mHashtable, for lookup by key, and
 * in mLastUsedTable, ordered from least to most recently used. GetTexture moves an entry to the
 * end and stamps its time and frame. Every removal goes through RemoveElem, which skips locked
 * entries, drops the entry from both tables and hands its texture back to cTexturePool for reuse.
 */
using UnityEngine;
using System.Collections;

public class ElemForLists
{
	public enum eState
	{
		Created,
		AddedToList,
		Deleted,
	}
	
	/// <summary>
	/// Becomes AddedToList once AddTexture has stored the element and Deleted when RemoveElem drops
	/// it, so a holder can check whether the element is still cached.
	/// </summary>
	public eState			mState = eState.Created;
	
	public string			mKey   = null;
	public Texture2D 		mTex   = null;
	/// <summary>
	/// Holds the position at creation and is refreshed only by GetTexture. Removing an earlier
	/// entry shifts the list without updating this value.
	/// </summary>
	public int 				mIndexInLastUsedTable	= 0;
	/// <summary>
	/// Taken from mElementCounter, which AddTexture increments on every call, even for a duplicate
	/// key: adding A, then A again, then B gives B the ID 2.
	/// </summary>
	public int		 		mID						= 0;
	public bool 			mLock 					= false;
	public float 			mTimeLastUsed 			= 0.0f;
	public int 				mFrameCounterOnLastUse 	= -1;
	
	public ElemForLists( string key , Texture2D tex , int index , bool lok , int frameCounter, int uniqueID )
	{
		mState					= eState.Created;
		mKey 					= key;
		mTex 					= tex;
		mIndexInLastUsedTable 	= index;
		mLock 					= lok;
		mTimeLastUsed 			= Time.time;
		mFrameCounterOnLastUse 	= frameCounter;
		mID                     = uniqueID;
	}
	public void SetState( eState st )
	{
		mState = st;
	}
	public eState GetState()
	{
		return mState;
	}
}

public class cTextureCacheMemory
{
	// indexs
	static private Hashtable 			mHashtable 		= new Hashtable();		// Key : string  Elem : ElemForLists
	static private ArrayList			mLastUsedTable 	= new ArrayList();		// Contains elements sorted from least recently used to most recently used
	
	/// <summary>
	/// Lock and a noDelete AddTexture raise it, and UnLock lowers it, each only when the flag
	/// actually changes. RemoveElem never removes a locked entry, so it matches the number of
	/// flagged entries.
	/// </summary>
	static private int 					mLockedCount	= 0;							// Elements locked can't be destroyed
	static private int 					mElementCounter = 0;
	
	static public void Init()
	{
		Profiler.enabled = true;
		mElementCounter = 0;
	}
		
	static public void ClearAllUnloked()
	{
		// Walking from the end keeps the indices not yet visited valid while RemoveElem shrinks
		// the list. Locked entries stay in place.
		for( int i = mLastUsedTable.Count-1 ; i >= 0 ; i-- )
		{
			ElemForLists elem = mLastUsedTable[i] as ElemForLists;
			RemoveElem( elem );
		}
	}
	
	static public void Lock( ElemForLists elem )
	{
		if ( !elem.mLock )
		{
			elem.mLock = true;
			mLockedCount++;
		}
	}
	static public void Lock( string key )
	{
		if ( mHashtable.ContainsKey( key ) )
		{
			ElemForLists elem = mHashtable[ key ] as ElemForLists;
			Lock( elem );
		}
		else
		{
			Debug.LogError( "SetNoDelete Key not exist" );
		}
	}
	
	
	static public void UnLock( ElemForLists elem )
	{
		if ( elem.mLock )
		{
			elem.mLock = false;
			mLockedCount--;
		}
	}
	static public void UnLock( string key )
	{
		if ( mHashtable.ContainsKey( key ) )
		{
			ElemForLists elem = mHashtable[ key ] as ElemForLists;
			UnLock( elem );
		}
		else
		{
			Debug.LogError( "SetNoDelete Key not exist" );
		}
	}
	
	static public ElemForLists AddTexture( string key , Texture2D tex , bool noDelete , int frameCounter )
	{
		ElemForLists elem = null;
		// The texture is renamed even when the key already exists; in that case it isn't stored
		// and the method returns null.
		tex.name = key;
		if ( !mHashtable.ContainsKey(key) )
		{
			elem = new ElemForLists( key , tex , mLastUsedTable.Count , noDelete , frameCounter, mElementCounter );
			
			if ( noDelete )
			{
				mLockedCount++;
			}
			
			mHashtable.Add( key , elem );
			mLastUsedTable.Add( elem );
			elem.SetState(ElemForLists.eState.AddedToList);
		}
		else
		{
			Debug.Log("AddTexture already exist in memoryCache");
		}
		mElementCounter++;
		return elem;
	}
	
		// Return true if elem is destroyed
	static public bool RemoveElem( ElemForLists elem )
	{
		if ( elem.mLock )
		{
			return false;
		}
		
		// Remove
		mLastUsedTable.Remove( elem );
		mHashtable.Remove( elem.mKey ); // first to release reference!

        // Give the texture back to the texture pool
		cTexturePool.DestroyTex( elem.mTex );
		// The element no longer refers to the texture, which cTexturePool may now hand to another
		// caller.
		elem.mTex = null;
		elem.SetState(ElemForLists.eState.Deleted);

		return true;
	}
	
	
	
	// Many ways to desalloc
	static public void RemoveMostUsed()
	{
		if ( mLastUsedTable.Count > 0 )
		{
			// The last entry is the most recently used one. If it is locked, nothing is removed
			// and no other entry is tried.
			ElemForLists elem = mLastUsedTable[ mLastUsedTable.Count-1 ] as ElemForLists;
			RemoveElem( elem );
		}
	}
	static public void RemoveLeastUsed()
	{
		if ( mLastUsedTable.Count > 0 )
		{
			ElemForLists elem = mLastUsedTable[ 0 ] as ElemForLists;
			RemoveElem( elem );
		}
	}
	
	/// <summary>
	/// With 10 entries and limitMaxToKeep 6, entries are removed from the front of the table until 6
	/// remain. Locked entries are skipped, so more than 6 may stay.
	/// </summary>
	static public void RemoveLeastUsed( int limitMaxToKeep )
	{
		
		if ( mLastUsedTable.Count <= limitMaxToKeep )
		{
			return;
		}
		Debug.Log("Want remove " + ( mLastUsedTable.Count - limitMaxToKeep ) + "    Count="+mLastUsedTable.Count);
		int countRemoved=0;
		// ToArray gives a copy to iterate, because RemoveElem changes mLastUsedTable. Once the
		// count reaches the limit, the remaining entries are still visited but kept. A limit of
		// zero or less removes every unlocked entry.
		foreach ( ElemForLists elem in mLastUsedTable.ToArray() )
		{
			if ( mLastUsedTable.Count > limitMaxToKeep  )
			{
				if(RemoveElem(elem))
				{
					countRemoved++;
				}
			}
		}
		Debug.Log("really removed " + countRemoved + "      Count="+mLastUsedTable.Count);

	}
	
	static public void RemoveUnusedSinceTime( float tm )
	{
		for ( int i = mLastUsedTable.Count-1 ; i >= 0 ; i-- )
		{
			ElemForLists elem = mLastUsedTable[ i ] as ElemForLists;
			// Uses the age in seconds since last use: with Time.time at 100, an entry stamped at
			// 90 and tm of 5 is removed, since 10 > 5.
			if ( ( Time.time - elem.mTimeLastUsed ) > tm )
			{
				RemoveElem( elem );
			}
		}
	}
	
	static public void RemoveUnusedOnThisFrame( int frm )
	{
		for ( int i = mLastUsedTable.Count-1 ; i >= 0 ; i-- )
		{
			ElemForLists elem = mLastUsedTable[ i ] as ElemForLists;
			// With frm 50, an entry last stamped at frame 49 is removed and one stamped at 50 is
			// kept. GetElem doesn't update this stamp.
			if ( elem.mFrameCounterOnLastUse < frm )
			{
				RemoveElem( elem );
			}
		}
	}
	
	static public int GetCount()
	{
		return mHashtable.Count;
	}
	
	static public bool Contains( string str )
	{
		return mHashtable.ContainsKey( str );
	}
	
	static public ElemForLists GetElem( string key , int frameCounter )
	{
		if ( mHashtable.ContainsKey(key) )
		{
			return mHashtable[ key ] as ElemForLists;
		}
		return null;
	}
	
	
	static public Texture2D GetTexture( string key , int frameCounter )
	{
		if ( mHashtable.ContainsKey(key) )
		{
			ElemForLists elem = mHashtable[ key ] as ElemForLists;
			// Removing and re-adding costs a linear search but moves the entry to the most
			// recently used end.
			mLastUsedTable.Remove( elem );
			mLastUsedTable.Add( elem );
			elem.mIndexInLastUsedTable 	= mLastUsedTable.IndexOf( elem );
			if ( elem.mIndexInLastUsedTable != mLastUsedTable.Count - 1 )
			{
				Debug.LogError( "############ anormal" );
			}
			elem.mTimeLastUsed			= Time.time;
			elem.mFrameCounterOnLastUse = frameCounter;
			
			return elem.mTex;
		}
		return null;
	}
	
	static public void DrawGUI( int y )
	{
		GUI.Box( new Rect( 0 ,y , 800 , 40 ) , string.Empty );
		GUI.Label( new Rect( 10 , y , 600 , 20 ) , "TextureCacheMemory : " + mHashtable.Count + " elements   usedMem=" + Profiler.usedHeapSize/(1048576) + "Mo  Locked=" + mLockedCount );
		GUI.Label( new Rect( 10 , y + 20 , 600 , 20 ) , "  TotalMem=" + SystemInfo.systemMemorySize + " GfxMem=" + SystemInfo.graphicsMemorySize );
		if ( GUI.Button( new Rect( 530 , y+20 , 50 , 20 ) ,"Clear" ) )
		{
			ClearAllUnloked();
		}
	}
	
	static public void Dump()
	{
		int cnt = 0;
		foreach( DictionaryEntry e in mHashtable )
		{
			ElemForLists elem = e.Value as ElemForLists;
			// Texture name and key match, since AddTexture sets the name to the key. Hashtable
			// iteration order is unspecified, so the numbering follows no cache order.
			Debug.Log( cnt + "  " + elem.mTex.name + "\n" + cnt + "  " + e.Key );
			cnt ++;
		}
	}
}
