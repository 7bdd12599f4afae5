/*
 * Tracks whether the user is dragging a view. It hides the left and right arrow objects while the
 * drag lasts and shows them again when it ends. The event system calls the two handlers only for
 * drags that start on this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace EvriDor.UI {
    public class SwitchUI : MonoBehaviour, IBeginDragHandler, IEndDragHandler {
        public RectTransform[] elems;
        public RectTransform center;

        public GameObject toRight;
        public GameObject toLeft;

        // is dragging or not
        private bool dragging = false;

        // Update is called once per frame
        void Update() {
            if (!dragging) {
                
            }
        }

        private void LerpEleToCenter(int position) {
        }

        #region implemented abstract members of IBeginDragHandler

        public void OnBeginDrag(PointerEventData eventData) {
            dragging = true;

            toLeft.SetActive(false);
            toRight.SetActive(false);
        }

        #endregion

        #region IEndDragHandler implementation

        public void OnEndDrag(PointerEventData eventData) {
            dragging = false;

            toLeft.SetActive(true);
            toRight.SetActive(true);
        }

        #endregion
    }
}
