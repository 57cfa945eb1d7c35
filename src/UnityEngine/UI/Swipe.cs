/*
 * Reports a swipe direction when a left-button drag ends at least minMagnitude screen pixels from
 * where it began. OnBeginDrag records the start position, and OnEndDrag measures the offset and
 * maps its angle to one of four directions. Registration with CanvasUpdateRegistry needs the
 * ICanvasElement members, which do no work here.
 */
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Swipe", 36)]
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    [SelectionBase]
    public class Swipe : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler,
        IEndDragHandler, ICanvasElement
    {
        public enum Direction
        {
            Up,
            Down,
            Left,
            Right
        }

        [Serializable]
        public class SwipeEvent : UnityEvent<Direction>
        {
        }

        [SerializeField] private float m_MinMagnitude = 200f;

        [SerializeField] private SwipeEvent m_OnSwipe = new SwipeEvent();
        private Vector2 startPos;

        public float minMagnitude
        {
            get { return m_MinMagnitude; }
            set { m_MinMagnitude = value; }
        }

        public SwipeEvent onSwipe
        {
            get { return m_OnSwipe; }
            set { m_OnSwipe = value; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            CanvasUpdateRegistry.RegisterCanvasElementForLayoutRebuild(this);
        }

        protected override void OnDisable()
        {
            CanvasUpdateRegistry.UnRegisterCanvasElementForRebuild(this);
            base.OnDisable();
        }

        public virtual void Rebuild(CanvasUpdate executing)
        {
            if (executing != CanvasUpdate.PostLayout)
                return;
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            if (!IsActive())
                return;

            startPos = eventData.position;
        }

        /// <summary>
        /// The event system sends begin and end drag only to an object that handles drag, so this
        /// empty method is what lets the other two arrive.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            var currentPos = eventData.position;
            var v = currentPos - startPos;
            // Compared in screen pixels, so the same swipe needs a larger share of the screen on a
            // low-resolution device.
            if (v.magnitude < minMagnitude)
                return;

            // Atan2 over PI gives the angle in half-turns from -1 to 1: an offset of (0,300) gives
            // 0.5 and is Up, and (-300,10) is close to 1 and is Left. Exact diagonals at ±0.25 or
            // ±0.75 match no branch and send nothing.
            var result = Mathf.Atan2(v.y, v.x) / Mathf.PI;
            if (result > 0.25 && result < 0.75)
                m_OnSwipe.Invoke(Direction.Up);
            else if (result < -0.25 && result > -0.75)
                m_OnSwipe.Invoke(Direction.Down);
            else if (result < -0.75 || result > 0.75)
                m_OnSwipe.Invoke(Direction.Left);
            else if (result > -0.25 && result < 0.25)
                m_OnSwipe.Invoke(Direction.Right);
        }

        public void GraphicUpdateComplete()
        {
        }

        public void LayoutComplete()
        {
        }

        Transform ICanvasElement.transform
        {
            get { return transform; }
        }

        bool ICanvasElement.IsDestroyed()
        {
            return IsDestroyed();
        }
    }
}
