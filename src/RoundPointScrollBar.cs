/*
 * Replaces the scroll bar's layout step. Size and scroll are clamped to 0–1, and the foreground is
 * placed inside the background's usable area after border padding. Horizontal bars only move the
 * foreground. Vertical bars pin both widgets to the top, move the foreground and rescale it to the
 * visible fraction.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RoundPointScrollBar : UIScrollBar {
	public override void ForceUpdate ()
	{
		mIsDirty = false;
		if (mBG != null && mFG != null)
		{
			mSize = Mathf.Clamp01(mSize);
			mScroll = Mathf.Clamp01(mScroll);
			Vector4 bgPad = mBG.border;
			Vector4 fgPad = mFG.border;
			Vector2 bgSize = new Vector2(Mathf.Max(0f, mBG.cachedTransform.localScale.x - bgPad.x - bgPad.z),
				Mathf.Max(0f, mBG.cachedTransform.localScale.y - bgPad.y - bgPad.w));
			// When inverted, a scroll of 0.2 is laid out as 0.8.
			float val = (mInverted) ? 1f - mScroll : mScroll;

			if (mDir == Direction.Horizontal)
			{
				Vector2 fgSize = new Vector2(bgSize.x * mSize, bgSize.y);
				mBG.pivot = UIWidget.Pivot.Left;

				mBG.cachedTransform.localPosition =  Vector3.zero;
				
				// With a usable width of 200 and size 0.25, the thumb is 50 wide, leaving 150 of
				// travel; at scroll 0.5 it sits 75 from the left, plus the border difference.
				mFG.cachedTransform.localPosition = new Vector3(bgPad.x - fgPad.x + (bgSize.x - fgSize.x) * val, 0f, 0f);

			}
			else
			{
				Vector2 fgSize = new Vector2(bgSize.x, bgSize.y * mSize);
				mFG.pivot = UIWidget.Pivot.Top;
				mBG.pivot = UIWidget.Pivot.Top;

				mBG.cachedTransform.localPosition = Vector3.zero;

				mFG.cachedTransform.localPosition = new Vector3(0f, -bgPad.y + fgPad.y - (bgSize.y - fgSize.y) * val, 0f);
				mFG.cachedTransform.localScale = new Vector3(fgSize.x + fgPad.x + fgPad.z, fgSize.y + fgPad.y + fgPad.w, 1f);

				// The snap to whole pixels happens only strictly between the ends, so at either
				// end the computed position and scale are kept.
				if (val < 0.999f && val > 0.001f) mFG.MakePixelPerfect();
			}
		}
	}
}
