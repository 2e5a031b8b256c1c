/*
 * Keeps a shared stack of timed on-screen messages. Open adds a message or revives an existing one
 * with the same text. Process advances the timers each frame and drops a closed item. DrawGUI
 * stacks the open messages centred on screen. Init must run first, because mList and mStyle stay
 * null until then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class cMessageBox
{
		public static ArrayList	mList;
		public static GUIStyle mStyle;
		
		public static void Init()
		{
				mList = new ArrayList();

				mStyle = new GUIStyle();
				mStyle.font = Resources.Load("Fonts/arialbd02") as Font;
				mStyle.fontStyle = FontStyle.Bold;
				mStyle.normal.textColor = Color.white;
				mStyle.alignment = TextAnchor.MiddleCenter;
		}
		
		/// <summary>
		/// A time of -1 means the item never closes on its own.
		/// </summary>
		public static cMessageBoxItem Open(string msg)
		{
				return Open(msg, -1);		
		}
		
		public static cMessageBoxItem Open(string msg, float time)
		{
				// Messages are unique by text. Update(time) on an open item only raises a finite
				// limit (3 then 5 gives 5, 3 then 2 keeps 3), and it reopens a closed item with
				// the new limit.
				foreach(cMessageBoxItem item in mList)
				{
						if(item.GetMsg() == msg)
						{
								item.Update(time);
								return item;
						}
				}
				
				cMessageBoxItem	newItem = new cMessageBoxItem(msg, time);
				mList.Add(newItem);
				
				return newItem;
		}

				
		public static void Process()
		{
				foreach(cMessageBoxItem item in mList)
				{
						item.Process();
				}
				
				// Returning right after Remove ends the enumeration, since continuing over a
				// modified ArrayList throws. At most one closed item therefore leaves the list per
				// call.
				foreach(cMessageBoxItem item in mList)
				{
						if(item.IsClosed())
						{
								mList.Remove(item);
								return;
						}
				}
		}

		
		public static void	DrawGUI()
		{
				int		height = 100;
				// Centres the stack vertically on the GUI layout; with 2 boxes, y = (768 - 220) / 2
				// = 274.
				int		y = (cGUIRatio.GetHeight() - (height + 10) * mList.Count) / 2;
				// Closed items still waiting for removal take a slot here, though their DrawGUI
				// draws nothing.
				foreach(cMessageBoxItem item in mList)
				{
						item.DrawGUI(y);
						y += (height + 10);
				}
		}			
}

public class cMessageBoxItem
{
		string	mMsg = string.Empty;
		bool	mIsOpen;
		float	mMaxTime = -1;
		float	mTime;
		
		public	cMessageBoxItem(string msg, float time)
		{
			mMsg = msg;
			mIsOpen = true;
			mMaxTime = time;
			mTime = 0;
		}
		
		public	string GetMsg()
		{
				return mMsg;
		}

		public void Update(string str)
		{
				mMsg = str;
		}
		
		public void	Update(float tm)
		{
				if(mIsOpen)
				{
					   if(mMaxTime >= 0 && mMaxTime < tm)
					   {
					   			mMaxTime = tm;
					   }
				 }
				 else
				 {
				 	   mIsOpen = true;
					   mMaxTime = tm;
				 }
		}

		public void	Close()
		{
				mIsOpen = false;
		}

		public bool	IsClosed()
		{
				return mIsOpen == false;
		}
		
		public void Process()
		{
				if(mIsOpen == true)
				{
					mTime += Time.deltaTime;
					
					if(mMaxTime >= 0 && mTime >= mMaxTime)
					{
							Close();
					}
				}
		}

		public void DrawGUI(int y)
		{
			if(mIsOpen == false)
					return;

			Color	saved = GUI.color;
			
			GUI.color = new Color(0, 0, 0, 0.8f);
			int		width = 400;
			int		height = 100;
			
			// Centres a 400-pixel box on the GUI layout: x = (1024 - 400) / 2 = 312.
			int		x = (cGUIRatio.GetWidth() - width) / 2;

			GUI.DrawTexture(new Rect(x, y, width, height), Resources.Load("Textures/white") as Texture2D);
		
			GUI.color = Color.white;

			GUI.Label( new Rect(x + 20, y + 20, width - 40, height - 40), mMsg, cMessageBox.mStyle);
		
			GUI.color = saved;
		}
}
