namespace Scene.BonusMenu
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Slides a screen in from off-screen to the place it was put at, and out again.
    /// </summary>
    public class MoveUI : MonoBehaviour
    {
        /// <summary>Where the screen waits off-screen, from its place (local units).</summary>
        private static readonly Vector3 SlideOffset = new Vector3(0f, 544f, 0f);
        private const float SlideTime = 0.4f;

        private Vector3 _home;
        private bool _hasHome;

        private Vector3 Home
        {
            get
            {
                if (!_hasHome)
                {
                    _home = transform.localPosition;
                    _hasHome = true;
                }
                return _home;
            }
        }

        void Awake()
        {
            _home = transform.localPosition;
            _hasHome = true;
        }

        /// <summary>
        /// Puts the screen off-screen and slides it to its place, then calls done.
        /// </summary>
        public void SlideIn(Action done = null)
        {
            transform.localPosition = Home + SlideOffset;
            Slide(Home, done);
        }

        /// <summary>
        /// Slides the screen off-screen, then (with returnHome) puts it back at its place and calls done. A screen
        /// that is to stay out of sight until its next SlideIn passes false.
        /// </summary>
        public void SlideOut(Action done, bool returnHome = true)
        {
            Slide(Home + SlideOffset, () =>
            {
                if (returnHome)
                {
                    transform.localPosition = Home;
                }
                if (done != null)
                {
                    done();
                }
            });
        }

        private void Slide(Vector3 localTarget, Action done)
        {
            Vector3 target = transform.parent == null ? localTarget : transform.parent.TransformPoint(localTarget);
            iTween.MoveTo(gameObject, iTween.Hash(
                "position", target,
                "time", SlideTime,
                "easetype", iTween.EaseType.easeOutCubic,
                "oncomplete", (Action)(() =>
                {
                    transform.localPosition = localTarget;
                    if (done != null)
                    {
                        done();
                    }
                })));
        }
    }
}
