/*
 * Shows and hides a UI panel either by toggling its GameObject or, when effect is set, by sliding
 * its anchored position between (0,0) and the position it had in Awake. With effect on, the panel
 * stays active and only moves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;

namespace GUI
{
    public class UIPanel : MonoBehaviour 
    {
        public bool showAtStartup;
        public float effectTime;
        public bool effect = true;

        private Vector2 initialPos;
        private Vector2 direction;
        private float distance;
        private RectTransform PanelRect;

        private float initEffectTime;


        void Awake()
        {
            PanelRect = (RectTransform)transform;
            initialPos = PanelRect.anchoredPosition;

            // The slide speed uses this copy taken in Awake, so later changes to effectTime do not
            // affect it.
            initEffectTime = effectTime;

            if (!effect && !showAtStartup)
                gameObject.SetActive(false);
        }

        public void Show()
        {
            // Stopping any running slide first keeps a Show and a Close from moving the panel at
            // once.
            StopAllCoroutines();

            if (!effect)
            {
                gameObject.SetActive(true);
                transform.SetAsLastSibling();
            }
            else
            {
                StartCoroutine(MovePanel(new Vector2(0, 0)));
            }
        }

        public void Close()
        {
            StopAllCoroutines();
            if (effect)
            {
                StartCoroutine(MovePanel(initialPos));
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        private IEnumerator MovePanel(Vector2 targetPos)
        {
            Vector2 startPos = PanelRect.anchoredPosition;

            direction = targetPos - PanelRect.anchoredPosition;
            distance = (targetPos - PanelRect.anchoredPosition).magnitude;

            float counter = 0;

            while (true)
            {
                // Unscaled time lets the slide run while timeScale is 0. With effectTime 0.5 at 60
                // fps, each frame adds about 0.033, so the slide ends after about 30 frames.
                counter += Time.unscaledDeltaTime / initEffectTime;

                PanelRect.anchoredPosition = Vector2.Lerp(startPos, targetPos, counter);

                if (counter >= 1)
                {
                    yield break;
                }

                yield return null;
            }

        }
    }
}
