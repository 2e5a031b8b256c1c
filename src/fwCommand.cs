/*
 * Queues callbacks to run after a delay. RunCommand appends a record holding a command id, a
 * callback and two values; Process, called once per frame, ages each record by Time.deltaTime and,
 * once its wait is reached, calls the callback with the id and values and drops the record.
 */
using UnityEngine;
using System.Collections;

public class fwCommandDesc
{
	public int mCommand;
	public CommandCallbackType mCallback;
	public float mWaitingTime;
	public float mElapsedTime;
	public int mA;
	public float mB;
	public fwCommandDesc(int command, CommandCallbackType callback, float waitingTime, int a, float b)
	{
		mElapsedTime = 0;
		mWaitingTime = waitingTime;
		mCallback = callback;
		mCommand = command;
		mA = a;
		mB = b;
	}
	
}

public class fwCommand  
{
	
	static ArrayList mCommandList = new ArrayList();
	
	#region mandatory
	public static string GetName()
	{
		return "Command";
	}
	
	public static string GetVersion()
	{
		return "v1.0";
	}
	
	public static string GetDate()
	{
		return "04-03-2012";
	}
	#endregion
	
	#region process
	public static void Process()
	{
		// Walks backwards so removing index s never shifts an entry that has not been visited yet;
		// commands added by a callback land past s and wait for the next pass.
		for(int s = (mCommandList.Count - 1); s >= 0 ; s--)
		{
			fwCommandDesc cmdDesc = mCommandList[s] as fwCommandDesc;
			
			// Elapsed time is tested before it is increased, so a wait of 0 fires on the first
			// Process after RunCommand.
			if(cmdDesc.mElapsedTime >= cmdDesc.mWaitingTime)
			{
				cmdDesc.mCallback(cmdDesc.mCommand, cmdDesc.mA, cmdDesc.mB);
				mCommandList.Remove(cmdDesc);
			}
			cmdDesc.mElapsedTime += Time.deltaTime;
		}
	}
	#endregion
	
	public static void RunCommand(int command, CommandCallbackType callback, float waitingTime, int a, float b)
	{
		mCommandList.Add(new fwCommandDesc(command, callback, waitingTime, a, b));		
	}	
	
	/// <summary>
	/// True while any command is still waiting.
	/// </summary>
	public static bool CommandRunnig()
	{
		return mCommandList.Count > 0;
	}
}
