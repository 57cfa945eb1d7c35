/*
 * Raises touch-down only after the pointer has been held for dragWaitDuration without a drag
 * starting, and raises touch-up on release unless the release ends a drag. OnPointerDown arms the
 * timer, Update advances it and fires, and OnBeginDrag and release disarm it, so a tap shorter
 * than the wait fires touch-up alone.
 */
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/StateButton", 36)]
    [RequireComponent(typeof(RectTransform))]
    [SelectionBase]
    public class StateButton : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler
    {
        [Serializable]
        /// <summary>
        /// Function definition for a button click event.
        /// </summary>
        public class StateButtonEvent : UnityEvent
        {
        }

        // Event delegates triggered on click.
        [SerializeField] private StateButtonEvent m_OnTouchDown = new StateButtonEvent();
        [SerializeField] private StateButtonEvent m_OnTouchUp = new StateButtonEvent();
        
        /// <summary>
        /// Seconds of scaled time. Time.deltaTime is 0 while Time.timeScale is 0, so no press is
        /// reported while the game is paused.
        /// </summary>
        private float dragWaitDuration = 0.1f;
        private float dragWaitTimer;
        private bool waitDrag;

        public StateButtonEvent onTouchDown
        {
            get { return m_OnTouchDown; }
            set { m_OnTouchDown = value; }
        }

        public StateButtonEvent onTouchUp
        {
            get { return m_OnTouchUp; }
            set { m_OnTouchUp = value; }
        }

        private void Update()
        {
            if (waitDrag)
            {
                dragWaitTimer += Time.deltaTime;
                if (dragWaitTimer >= dragWaitDuration)
                {
                    // Cleared before invoking so the event fires once per press.
                    clearDragTimer();
                    m_OnTouchDown.Invoke();
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            dragWaitTimer = 0;
            waitDrag = true;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            clearDragTimer();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            clearDragTimer();
            if (!eventData.dragging)
            {
                m_OnTouchUp.Invoke();
            }
        }
        
        private void clearDragTimer()
        {
            waitDrag = false;
            dragWaitTimer = 0;
        }
    }
}
