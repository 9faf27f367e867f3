using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RalroLix.Helpers
{
    /// <summary>
    /// Timed UI sequences run as coroutines on this component; each reports its end by name to a
    /// callback GameObject.
    /// </summary>
    public class AnimHelper : MonoBehaviour
    {
        StateManager stateManager;

        [Inject]
        public void Construct(StateManager stateManager)
        {
            this.stateManager = stateManager;
        }

        public void FlashSecondSprite(Image image, Sprite secondSprite, float startDelay, int flashTimes, float flashInterval, float endDelay, List<GameState> activeGameStates, GameObject callbackTarget, string callbackMethod)
        {
            StartCoroutine(FlashSecondSpriteSeq(image, secondSprite, startDelay, flashTimes, flashInterval, endDelay, activeGameStates, callbackTarget, callbackMethod));
        }

        /// <summary>
        /// Each flash swaps the sprites once; the sequence waits while the game state is not one of
        /// the active states, and it ends showing the second sprite.
        /// </summary>
        IEnumerator FlashSecondSpriteSeq(Image image, Sprite secondSprite, float startDelay, int flashTimes, float flashInterval, float endDelay, List<GameState> activeGameStates, GameObject callbackTarget, string callbackMethod)
        {
            yield return new WaitForSeconds(startDelay);

            Sprite firstSprite = image.sprite;

            for (int i = 0; i < flashTimes; i++)
            {
                while (!activeGameStates.Contains(stateManager.gameState))
                {
                    yield return null;
                }

                image.sprite = (i % 2 == 0) ? secondSprite : firstSprite;

                yield return new WaitForSeconds(flashInterval);
            }

            image.sprite = secondSprite;

            yield return new WaitForSeconds(endDelay);

            callbackTarget.SendMessage(callbackMethod, true);
        }

        /// <summary>
        /// Sets the image's alpha to startAlpha at once, then after delay fades it to 1 (fadeIn) or
        /// 0 over duration seconds.
        /// </summary>
        public void FadeImage(Image image, float startAlpha, float delay, bool fadeIn, float duration)
        {
            StartCoroutine(FadeImageSeq(image, startAlpha, delay, fadeIn, duration));
        }

        IEnumerator FadeImageSeq(Image image, float startAlpha, float delay, bool fadeIn, float duration)
        {
            float endAlpha = fadeIn ? 1.0f : 0.0f;
            float time = 0.0f;

            image.color = Tools.SetColorAlpha(image.color, startAlpha);

            yield return new WaitForSeconds(delay);

            while (time < duration)
            {
                time += Time.deltaTime;
                image.color = Tools.SetColorAlpha(image.color, Mathf.Lerp(startAlpha, endAlpha, time / duration));

                yield return null;
            }

            image.color = Tools.SetColorAlpha(image.color, endAlpha);
        }

        /// <summary>
        /// After delay, sets each object active or inactive, interval seconds apart, then calls the
        /// parameterless callbackMethod on callbackTarget.
        /// </summary>
        public void ActivateGameObjectsDelayed(float delay, float interval, bool enable, GameObject callbackTarget, string callbackMethod, params GameObject[] objects)
        {
            StartCoroutine(ActivateGameObjectsDelayedSeq(delay, interval, enable, callbackTarget, callbackMethod, objects));
        }

        IEnumerator ActivateGameObjectsDelayedSeq(float delay, float interval, bool enable, GameObject callbackTarget, string callbackMethod, GameObject[] objects)
        {
            yield return new WaitForSeconds(delay);

            for (int i = 0; i < objects.Length; i++)
            {
                if (i > 0)
                {
                    yield return new WaitForSeconds(interval);
                }

                objects[i].SetActive(enable);
            }

            callbackTarget.SendMessage(callbackMethod);
        }
    }
}
