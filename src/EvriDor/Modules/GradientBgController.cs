/*
 * Writes a top and a bottom color into the "_TopColor" and "_BottomColor" properties of a
 * material, targeting a RawImage, a MeshRenderer or a SpriteRenderer. SetColors takes the colors
 * from the caller. SetMatColors and SetImageMatColors instead call
 * MatColorManager.SetBackgroundColor(true) first and then read BgTopColor and BgBottomColor from
 * that same manager.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor.Managers;

namespace EvriDor.Modules
{
    public class GradientBgController : MonoBehaviour
    {

        public RawImage bgImage;
        public Material bgMaterial;
        public CanvasRenderer cRenderer;
        public SpriteRenderer sRenderer;
        public MeshRenderer mRenderer;
        public Image image;


        public void SetColors(Color top, Color bottom)
        {
            bgImage.material.SetColor("_TopColor", top);
            bgImage.material.SetColor("_BottomColor", bottom);
            Debug.Log("Current bg colors: Top: " + top + " Bottom: " + bottom);
        }

        private void SetMatColor(Color top, Color bottom)
        {
            mRenderer.material.SetColor("_TopColor", top);
            mRenderer.material.SetColor("_BottomColor", bottom);
        }

        public void SetMatColors()
        {
            MatColorManager.Instance.SetBackgroundColor(true);
            SetMatColor(MatColorManager.Instance.BgTopColor, MatColorManager.Instance.BgBottomColor);
        }

        public void SetImageMatColors()
        {
            MatColorManager.Instance.SetBackgroundColor(true);
            sRenderer.material.SetColor("_TopColor", MatColorManager.Instance.BgTopColor);
            sRenderer.material.SetColor("_BottomColor", MatColorManager.Instance.BgBottomColor);
            // Renderer.material returns a material instance owned by the sprite renderer, so the
            // colors above do not change the shared asset. Assigning that instance to the UI Image
            // makes the Image draw with the same gradient.
            image.material = sRenderer.material;
        }
    }
}
