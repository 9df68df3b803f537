/*
 * Shows chat messages as a scrollable column in a clipped NGUI panel whose view comes from
 * mParent_TOP_LEFT: its local position is the top-left corner and its local scale is the width and
 * height. Start wires up dragging, creates the list and measures the view; Update measures again
 * when that object moves or resizes. Messages are stacked downward from the newest at the top,
 * shifted by a drag offset.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine;
using System;

public class ChatPanelController : MonoBehaviour {
	public GameObject ChatMessagePrefab;
	public GameObject TopLeft;
	public GameObject mParent_TOP_LEFT;

	public UIScrollBar ScrollBar;

	private List<GameObject> mvText;
	private float SpacingWord = 2;
	private Vector3 RootPosition;
	/// <summary>
	/// Drag offset, kept between -mMaxOffset and 0; at 0 the newest message sits at the top.
	/// </summary>
	private float mCurrentOffset;
	private float mMaxOffset;
	private float mHeightControll;
	private float mHeightText;
	private float mWidthText;

	private float time = 0;
	private float Num;

	public void Init()
	{
		// Clear does nothing on the first call, before the list exists; the list must exist before
		// AddMessage or Responde run.
		Clear();
		if(mvText == null)
		{
			mvText = new List<GameObject>();
		}
		mCurrentOffset = 0;
	}

	public void AddMessage(string text)
	{
		GameObject newMessage = NGUITools.AddChild(gameObject, ChatMessagePrefab);
		newMessage.GetComponent<ChatMessageController>().Label.lineWidth = (int)mWidthText;
		newMessage.GetComponent<ChatMessageController>().SetText(text);

		newMessage.transform.localPosition = RootPosition;

		mvText.Add(newMessage);
		// When the view is scrolled, the offset grows by the new message's height, so the visible
		// messages stay put as the new one is inserted above them.
		if(mCurrentOffset<0)
		{
			mCurrentOffset -= newMessage.GetComponent<ChatMessageController>().Size.y + SpacingWord;
		}

		Responde();
	}

	/// <summary>
	/// Recomputes the total text height, the scroll limit and the scrollbar size. When the text
	/// fits in the view, the bar is full size and the offset returns to 0.
	/// </summary>
	public void Responde()
	{
		mHeightText = 0;
		foreach(GameObject go in mvText)
		{
			go.GetComponent<ChatMessageController>().Label.lineWidth = (int)mWidthText;
			go.GetComponent<ChatMessageController>().UpdateSize();
			mHeightText += go.GetComponent<ChatMessageController>().Size.y + SpacingWord;
		}

		// If there are no messages, mHeightText is 0, so rat becomes infinity and the bar is set
		// to full size.
		float rat = mHeightControll/mHeightText;
		// For a 300-high view and 600 of text, the bar covers half the track and the view can
		// scroll up to 300.
		mMaxOffset = mHeightText - mHeightControll;
		if(rat < 1)
		{
			ScrollBar.barSize = rat;
		}
		else
		{
			ScrollBar.barSize = 1;
			mCurrentOffset = 0;
		}
		Reposition();
	}
	
	private void Reposition()
	{
		float offset = 0;
		for(int i = mvText.Count-1;i>=0;i--)
		{
			Vector3 ltemp = mvText[i].transform.localPosition;
			ltemp.y = RootPosition.y - offset;
			ltemp.y -= mCurrentOffset;
			ltemp.x = RootPosition.x;
			mvText[i].transform.localPosition = ltemp;
			offset += mvText[i].GetComponent<ChatMessageController>().Size.y + SpacingWord;
		}

		if(ScrollBar.barSize < 1)
		{
			// An offset of -50 with a 200 limit gives a scroll value of 0.25.
			ScrollBar.scrollValue = 1.0f/mMaxOffset * Math.Abs(mCurrentOffset);

		}
	}

	public void Clear()
	{
		if(mvText!=null)
		{
			foreach(GameObject go in mvText)
			{
				GameObject.Destroy(go);
			}
			mvText.Clear();
		}
	}

	public Vector3 GetLocalPositionBackground(Vector3 position,GameObject p)
	{
		if(p.transform.parent == null)
		{
			return position;
		}
		// Sums local positions up the parent chain, ignoring rotation and scale.
		return GetLocalPositionBackground(p.transform.parent.localPosition + position,p.transform.parent.gameObject);
	}

	public void RefreshSizeControll()
	{
		var panel = GetComponent<UIPanel>();

		var tempPosition = mParent_TOP_LEFT.transform.localPosition;

		float ltwidth = tempPosition.x + mParent_TOP_LEFT.transform.localScale.x/2;
		float ltheight = tempPosition.y - mParent_TOP_LEFT.transform.localScale.y/2;
		float width = mParent_TOP_LEFT.transform.localScale.x;
		float height = mParent_TOP_LEFT.transform.localScale.y;

		// Clip ranges take a centre and a size: position (10, -20) with scale (200, 100) gives
		// centre (110, -70).
		panel.clipRange = new Vector4(ltwidth,ltheight,width,height);
		
		ltwidth = tempPosition.x;
		ltheight = tempPosition.y;

		RootPosition = new Vector3(ltwidth,ltheight,0);

		mHeightControll = mParent_TOP_LEFT.transform.localScale.y;;
		mWidthText = mParent_TOP_LEFT.transform.localScale.x ;

		mHeightText = 0;
		// Update compares against these cached values to detect changes.
		const_position = mParent_TOP_LEFT.transform.localPosition;
		const_scale = mParent_TOP_LEFT.transform.localScale;
		Responde();
	}

	void Start()
	{
		UIEventListener.Get(mParent_TOP_LEFT).onDrag = OnDraging;
		Init();
		RefreshSizeControll();
	}

	private void OnDraging(GameObject go, Vector2 delta)
	{
		// Dragging does nothing while all the text fits in the view.
		if(mHeightText<mHeightControll)
		{
			return;
		}
		mCurrentOffset -= delta.y;
		if(mCurrentOffset>0)
		{
			mCurrentOffset = 0;
		}

		if(mCurrentOffset < -mMaxOffset)
		{
			mCurrentOffset = -mMaxOffset;
		}
		Reposition();
	}

	Vector3 const_position;
	Vector3 const_scale;

	void Update()
	{
		if(const_position != mParent_TOP_LEFT.transform.localPosition || const_scale !=mParent_TOP_LEFT.transform.localScale)
		{
			RefreshSizeControll();
		}
	}
}
