using System;
using UnityEngine;

namespace NewHangar
{
    /// <summary>
    /// Slides a window between its shown and closed local positions. SetMovie moves it over
    /// Duration seconds and reports the end through OnCompleteWork; SetPositionMovie puts it there
    /// at once and reports nothing.
    /// </summary>
    public class MoveWindow : MonoBehaviour
    {
        public enum EnumMoveWindow
        {
            Show,
            Close
        }

        public Vector3 ShowPosition;
        public Vector3 ClosePosition;
        public float Duration = 0.3f;

        public Action<GameObject, EnumMoveWindow> OnCompleteWork;

        private bool mMoving;
        private float mTime;
        private Vector3 mFrom;
        private EnumMoveWindow mTarget;

        public void SetMovie(EnumMoveWindow target)
        {
            mTarget = target;
            mFrom = transform.localPosition;
            mTime = 0;
            mMoving = true;
        }

        public void SetPositionMovie(EnumMoveWindow target)
        {
            mTarget = target;
            mMoving = false;
            transform.localPosition = PositionOf(target);
        }

        private Vector3 PositionOf(EnumMoveWindow target)
        {
            return target == EnumMoveWindow.Show ? ShowPosition : ClosePosition;
        }

        private void Update()
        {
            if (!mMoving)
            {
                return;
            }
            mTime += Time.deltaTime;
            float k = Duration > 0 ? Mathf.Clamp01(mTime / Duration) : 1f;
            transform.localPosition = Vector3.Lerp(mFrom, PositionOf(mTarget), k);
            if (k < 1f)
            {
                return;
            }
            mMoving = false;
            // The handler may deactivate this window or start the other one, so it runs last.
            if (OnCompleteWork != null)
            {
                OnCompleteWork(gameObject, mTarget);
            }
        }
    }
}
