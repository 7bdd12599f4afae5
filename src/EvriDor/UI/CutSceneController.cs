/*
 * Plays two timed cut scenes over a black background: an opening sequence of images and a single
 * combine image. Each Play method puts the game controller into its cut-scene state with
 * OnCutScene, then starts a coroutine that ends with OnPlayGame. While the state is CutScene, a
 * mouse click skips whatever is running. The skip stops all coroutines, returns any pooled
 * transition mask held in currentMask, hides the images and resumes play. currentMask is shared
 * between the opening coroutine and the skip path, so a skip can despawn a mask that was spawned
 * mid-transition.
 */
using UnityEngine;
using EvriDor.Managers;
using UnityEngine.UI;
using System.Collections;
using EvriDor.UI;
using PathologicalGames;
using EvriDor.Modules;

namespace EvriDor.UI
{

    public class CutSceneController : MonoBehaviour
    {

        public RawImage background;
        public RawImage[] openingCutScenes;
        public RawImage combineCutScene;
        public Text skipText;
        GlobalManager globalManager;
        /// <summary>
        /// Holds the transition mask currently spawned from the "Particles" pool, or null. It is
        /// reset to null after each final despawn so that a later skip does not despawn it again.
        /// </summary>
        Transform currentMask;
        public float durationBetweenScenes_Opening = 2f;
        public float endingTime_Opening = 3f;
        public float endingTime_CombineScene = 2f;

        private void OnEnable()
        {
            // Cached on the first enable and kept across later disable and enable cycles.
            if (globalManager == null)
            {
                globalManager = GlobalManager.Instance;
            }
        }

        private void Update()
        {
            // Only the game state is checked, so a click also ends the combine scene early, not
            // just the opening one.
            if (globalManager.gameCtrl.CurGameState == GameController.GameState.CutScene && Input.GetMouseButtonDown(0))
            {
                StopOpeningCutScene();
            }
        }

        private void StopOpeningCutScene()
        {
            // Stopping the coroutines first keeps the opening coroutine from later despawning the
            // same mask or calling OnPlayGame a second time.
            StopAllCoroutines();
            if (currentMask != null)
            {
                PoolManager.Pools["Particles"].Despawn(currentMask, globalManager.mainUiScript.uiParticleParent);
                currentMask = null;
            }
            DisableCutSceneImages();
            skipText.gameObject.SetActive(false);
            globalManager.gameCtrl.OnPlayGame();
        }

        private void DisableCutSceneImages()
        {
            for (int i = 0; i < openingCutScenes.Length; i++)
            {
                openingCutScenes[i].gameObject.SetActive(false);
            }
            combineCutScene.gameObject.SetActive(false);

            background.color = Color.clear;
        }


        #region Openning Scenes
        private IEnumerator OpeningCutSceneCoroutine()
        {
            background.color = Color.black;
            skipText.gameObject.SetActive(true);

            // Images are switched on in turn and stay on, so each one covers the one before. With
            // 3 images and the defaults (2 s between scenes, 3 s ending), they appear at 0, 2 and
            // 4 s, and the mask spawns at 7 s.
            for (int i = 0; i < openingCutScenes.Length; i++)
            {
                openingCutScenes[i].gameObject.SetActive(true);
                if (i < openingCutScenes.Length - 1)
                {
                    yield return new WaitForSeconds(durationBetweenScenes_Opening);
                }
                else
                {
                    yield return new WaitForSeconds(endingTime_Opening);
                }
            }

            // The "to black" mask plays for 0.4 s, and the images are hidden beneath it. A "to
            // white" mask then replaces it, and play resumes while that mask runs its final 0.4 s.
            currentMask = PoolManager.Pools["Particles"].Spawn("uiTransitionMask_toBlack", globalManager.mainUiScript.uiParticleParent);
            currentMask.position = new Vector3(0, 0, 30);
            yield return new WaitForSeconds(0.4f);
            DisableCutSceneImages();
            skipText.gameObject.SetActive(false);
            PoolManager.Pools["Particles"].Despawn(currentMask, globalManager.mainUiScript.uiParticleParent);
            currentMask = PoolManager.Pools["Particles"].Spawn("uiTransitionMask_toWhite", globalManager.mainUiScript.uiParticleParent);
            currentMask.position = new Vector3(0, 0, 30);
            globalManager.gameCtrl.OnPlayGame();
            yield return new WaitForSeconds(0.4f);
            PoolManager.Pools["Particles"].Despawn(currentMask, globalManager.mainUiScript.uiParticleParent);
            currentMask = null;
        }

        public void PlayOpeningCutScene()
        {
            globalManager.gameCtrl.OnCutScene();
            StartCoroutine(OpeningCutSceneCoroutine());
        }
        #endregion

        #region Combine Scene
        private IEnumerator CombineCutSceneCoroutine()
        {
            background.color = Color.black;
            combineCutScene.gameObject.SetActive(true);

            // The combine image stays up for endingTime_CombineScene seconds (2 by default), and
            // there is no transition mask.
            yield return new WaitForSeconds(endingTime_CombineScene);

            combineCutScene.gameObject.SetActive(false);
            background.color = Color.clear;
            globalManager.gameCtrl.OnPlayGame();
        }

        public void PlayCombineCutScene()
        {
            globalManager.gameCtrl.OnCutScene();
            StartCoroutine(CombineCutSceneCoroutine());
        }
        #endregion
    }
}
