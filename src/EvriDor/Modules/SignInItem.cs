/*
 * Shows one day slot of the sign-in panel. SignInUI switches its tick and content objects, sets
 * its item sprite and writes the diamond reward text. SetNativeSize resizes the slot to each new
 * sprite's size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvriDor.Modules {
    public class SignInItem : MonoBehaviour {
        public RawImage tickImage;
        public GameObject content;
        public Image itemImage;
        public Text diamondNum;

        public void SetTickActive(bool isActive) {
            tickImage.gameObject.SetActive(isActive);
        }

        public void SetContentActive(bool isActive) {
            content.SetActive(isActive);
        }

        public void SetItemImage(Sprite image) {
            itemImage.sprite = image;
            itemImage.SetNativeSize();
        }

        public void SetDiamondNum(string num) {
            diamondNum.text = num;
        }

    }
} // namespace EvriDor.Modules 
