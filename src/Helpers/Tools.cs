using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RalroLix.Helpers
{
    /// <summary>
    /// Shared helpers: resource loading, child component lists, random picks and null-safe UI
    /// updates.
    /// </summary>
    public static class Tools
    {
        public static string LoadResourceTextAsset(string resourcePath, bool debugOn)
        {
            TextAsset textAsset = Resources.Load<TextAsset>(resourcePath);

            if (textAsset == null && debugOn)
                Debug.LogWarning("No text asset found at " + resourcePath);

            return textAsset != null ? textAsset.text : null;
        }

        public static Sprite LoadResourceSprite(string resourcePath)
        {
            return Resources.Load<Sprite>(resourcePath);
        }

        public static string OrDefault(string value, string fallback)
        {
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        public static void DebugState(StateFlow flow, string label, Enum state)
        {
            Debug.Log(label + " " + state + " " + flow);
        }

        /// <summary>
        /// Components T below parent, inactive ones too, in hierarchy order; the parent's own T is
        /// left out.
        /// </summary>
        public static List<T> ChildListMonoBehaviour<T>(Transform parent) where T : MonoBehaviour
        {
            return parent.GetComponentsInChildren<T>(true).Where(item => item.transform != parent).ToList();
        }

        public static List<T> ChildListMonoBehaviours<T>(List<Transform> parents) where T : MonoBehaviour
        {
            return parents.SelectMany(parent => ChildListMonoBehaviour<T>(parent)).ToList();
        }

        public static List<T> ReturnChildListMonoBehaviour<T>(Transform parent) where T : MonoBehaviour
        {
            return ChildListMonoBehaviour<T>(parent);
        }

        public static bool RandomBoolPercentage(float percent, bool debugOn)
        {
            bool result = UnityEngine.Random.Range(0f, 100f) < percent;

            if (debugOn)
                Debug.Log("RandomBoolPercentage " + percent + "%: " + result);

            return result;
        }

        public static Color SetColorAlpha(Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }

        public static void UpdateText(this TMP_Text textMesh, string txt)
        {
            if (textMesh != null)
                textMesh.text = txt;
        }

        public static void UpdateSprite(this Image image, Sprite sprite)
        {
            if (image != null)
                image.sprite = sprite;
        }

        public static void UpdateImage(Image image, Sprite sprite)
        {
            if (image != null)
                image.sprite = sprite;
        }

        public static bool IsNullOrEmpty(this string txt)
        {
            return string.IsNullOrEmpty(txt);
        }

        /// <summary>
        /// Fades the alpha of graphic.color (not the canvas renderer's, as Graphic.CrossFadeAlpha
        /// does) over duration seconds, stopping a fade still running on it. It is set at once when
        /// duration is not above zero or the graphic is inactive, since an inactive object cannot
        /// run a coroutine.
        /// </summary>
        public static void CrossFadeAlphaFixed(this Graphic graphic, float alpha, float duration, bool ignoreTimeScale)
        {
            graphic.StopAllCoroutines();

            if (duration <= 0f || !graphic.gameObject.activeInHierarchy)
                graphic.color = SetColorAlpha(graphic.color, alpha);
            else
                graphic.StartCoroutine(CrossFadeAlphaSeq(graphic, alpha, duration, ignoreTimeScale));
        }

        static IEnumerator CrossFadeAlphaSeq(Graphic graphic, float alpha, float duration, bool ignoreTimeScale)
        {
            float startAlpha = graphic.color.a;
            float time = 0f;

            while (time < duration)
            {
                yield return null;

                time += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                graphic.color = SetColorAlpha(graphic.color, Mathf.Lerp(startAlpha, alpha, time / duration));
            }
        }

        public static T RandomOption<T>(this List<T> list)
        {
            return list.Count > 0 ? list[UnityEngine.Random.Range(0, list.Count)] : default(T);
        }

        /// <summary>
        /// count items picked at random; unique picks each item at most once, so the result is
        /// never longer than the list.
        /// </summary>
        public static IEnumerable<T> ReturnRandomSubList<T>(this List<T> list, int count, bool unique)
        {
            List<T> pool = list.ToList();

            for (int i = 0; i < count && pool.Count > 0; i++)
            {
                int index = UnityEngine.Random.Range(0, pool.Count);
                yield return pool[index];

                if (unique)
                    pool.RemoveAt(index);
            }
        }
    }
}
